/*
 * At application start this registers the Web API configuration, then the global MVC filters, then
 * the routes, in that order.
 */
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace Ead_Project_version_1._1
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            WebApiConfig.Register(GlobalConfiguration.Configuration);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
