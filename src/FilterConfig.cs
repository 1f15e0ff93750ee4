/*
 * Adds HandleErrorAttribute to every action, so unhandled exceptions show the Error view when
 * custom errors are on.
 */
using System.Web;
using System.Web.Mvc;

namespace Ead_Project_version_1._1
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
