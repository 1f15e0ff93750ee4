// Stand-in for WebActivatorEx, which NuGet doesn't serve here. ASP.NET calls Run before the
// application starts; it calls each PreApplicationStartMethod named in this assembly, and each
// ApplicationShutdownMethod when the application's domain unloads.
using System;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public abstract class BaseActivationMethodAttribute : Attribute
    {
        private readonly Type type;
        private readonly string methodName;

        protected BaseActivationMethodAttribute(Type type, string methodName)
        {
            this.type = type;
            this.methodName = methodName;
        }

        public void InvokeMethod()
        {
            // With no binding flags, GetMethod finds only a public method; WebActivatorEx also
            // finds non-public static ones.
            type.GetMethod(methodName).Invoke(null, null);
        }
    }

    public class PreApplicationStartMethodAttribute : BaseActivationMethodAttribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    public class ApplicationShutdownMethodAttribute : BaseActivationMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    public static class ActivationManager
    {
        public static void Run()
        {
            Invoke<PreApplicationStartMethodAttribute>();
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Invoke<ApplicationShutdownMethodAttribute>();
        }

        private static void Invoke<T>() where T : BaseActivationMethodAttribute
        {
            // Only this assembly is scanned, while WebActivatorEx scans the application's
            // assemblies.
            foreach (T attribute in typeof(ActivationManager).Assembly.GetCustomAttributes(typeof(T), false))
                attribute.InvokeMethod();
        }
    }
}
