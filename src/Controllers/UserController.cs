/*
 * Shows the user page, with the session's SiteUser as its model, when the session holds one;
 * otherwise it renders the home index view.
 */
using System.Web.Mvc;
using Ead_Project_version_1._1.Models;

namespace Ead_Project_version_1._1.Controllers
{
    public class UserController : Controller
    {
        //
        // GET: /User/
        public ActionResult Index()
        {
            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            return View(Session["User"]);
        }
    }
}
