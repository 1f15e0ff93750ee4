/*
 * Handles the public side of the site: the home pages, game search, registration and login. Users
 * are looked up and added through the injected IRepository_SiteUser, while games, carts and the
 * email check query GameRimEntitity directly. Verify puts the matched user in Session["User"]. It
 * sends the configured admin to the admin area. Any other user gets a new Cart whose id is kept in
 * Session["Cart_Id"] before going to the user area.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Ead_Project_version_1._1.Models;

namespace Ead_Project_version_1._1.Controllers
{

    public class HomeController : Controller
    {

        /// <summary>
        /// Supplied through the constructor by the dependency container.
        /// </summary>
        private IRepository_SiteUser gre_repo;
        private GameRimEntitity gre = new GameRimEntitity();
        private static string admin_email = ConfigurationManager.AppSettings["AdminEmail"];
        private static string admin_password = ConfigurationManager.AppSettings["AdminPassword"];

        public HomeController(IRepository_SiteUser repository)
        {
            gre_repo = repository;


        }


        // GET : index
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult SearchResult()
        {
            String game = Request["name"];
            // Exact match on the name query value; the query only runs when Json serializes the
            // result.
            var games_list = gre.Games.Where(val => val.Game_Name == game);
            if (games_list == null)
                return Json(null, JsonRequestBehavior.AllowGet);
            return Json(games_list, JsonRequestBehavior.AllowGet);

        }


        public ActionResult Register()
        {
            return View();
        }
   
        public ActionResult About()
        {
            return View();
        }

        public ActionResult Verify(SiteUser data)
        {
            // Email and password are matched together; a null result means no match and ends in
            // 404.
            SiteUser st = gre_repo.First(data.Email, data.Password);


            if (st != null)
            {
               

                // The user is stored before the admin check, because AdminController reads it from
                // the session on every action.
                Session["User"] = st;

                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    return RedirectToAction("../Admin/Index");
                }

                else 
                {
                    // Each non-admin login opens a new cart; its Cart_Id is read after
                    // SaveChanges, so any key the database assigns is included.
                    Cart c = new Cart();

                    // DateTime.ToString() uses the server's current culture, so the stored text
                    // format depends on it.
                    c.Purchase_Date = DateTime.Now.ToString();
                    c.User_Id = st.User_Id;
                    gre.Carts.Add(c);
                    gre.SaveChanges();
                    Session["Cart_Id"] = c.Cart_Id;
                }

                return RedirectToAction("../User/Index");
                


            }
            else
            {
                return HttpNotFound();
            }
        }
        public JsonResult CheckEmail(string email)
        {
            // True when no user has this email, meaning the address is free; the count runs in the
            // database.
            bool result = gre.SiteUsers.Where(x => x.Email.Equals(email)).Count() == 0;
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Search()
        {
            // Every criterion starts empty or 0, and a value that fails to parse also leaves 0,
            // since TryParse writes 0 on failure.
            Criteria c = new Criteria();
            c.name = Request["name"] ?? "";
            c.id = 0;
            c.rating = 0;
            c.min_price = 0;
            c.max_price = 0;

            if (!string.IsNullOrEmpty(Request["g_id"]))
            {
                int.TryParse(Request["g_id"], out c.id);
            }
            if (!string.IsNullOrEmpty(Request["rating"]))
            {
                int.TryParse(Request["rating"], out c.rating);
            }
            if (!string.IsNullOrEmpty(Request["min_price"]))
            {
                int.TryParse(Request["min_price"], out c.min_price);
            }
            if (!string.IsNullOrEmpty(Request["max_price"]))
            {
                int.TryParse(Request["max_price"], out c.max_price);
            }
            c.platform = Request["platform"] ?? "";


            // Criteria are joined with OR, so a game matches if any one holds. With the defaults,
            // games with Rating 0, Game_Id 0 or an empty name or platform also match. The price
            // range excludes its ends: min 10 and max 20 matches 15 but not 10 or 20. With both at
            // 0, no price matches.
            var list_results = gre.Games.Where(x => x.Game_Name == c.name || x.Game_Id == c.id ||
                x.Rating == c.rating || (x.Price > c.min_price && x.Price < c.max_price) || x.PlatForm == c.platform).ToList();
            return View(list_results);
        }
        public ActionResult Register_User()
        {

            SiteUser su = new SiteUser();
            // TryUpdateModel binds the form values onto su and reports whether validation passed;
            // failure gives 404.
            if (TryUpdateModel(su))
            {
                var file = Request.Files["profile"];
                if (file != null && file.ContentLength > 0)
                {
                    string folder = Server.MapPath("~/images/profile_images/");
                    string fileName = Path.GetFileName(file.FileName);
                    // A GUID prefix keeps uploads with the same name apart; photo.png is saved as
                    // 32 hex digits, an underscore, then photo.png.
                    string target = folder + Guid.NewGuid().ToString("N") + "_" + fileName;
                    string fullFolder = Path.GetFullPath(folder);
                    // A trailing separator is added so that the prefix test below cannot accept a
                    // sibling folder whose name only starts with this one.
                    if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        fullFolder += Path.DirectorySeparatorChar;
                    }
                    // The upload is refused unless it has a name and a png, jpg, jpeg or gif
                    // extension in any letter case. Its resolved path must also lie inside the
                    // folder, with a file name after it.
                    if (string.IsNullOrEmpty(fileName) ||
                        !new[] { ".png", ".jpg", ".jpeg", ".gif" }.Contains(Path.GetExtension(fileName).ToLowerInvariant()) ||
                        !Path.GetFullPath(target).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) ||
                        Path.GetFullPath(target).Length <= fullFolder.Length)
                    {
                        return HttpNotFound();
                    }
                    file.SaveAs(target);
                    // The full server file path is stored on the user, not a URL.
                    su.Profile_Pic=target;
                }

                gre_repo.Add(su);
            
                return RedirectToAction("Index");
            }
            else
            {
                return HttpNotFound();

            }
        }

        protected override void Dispose(bool disposing)
        {
            gre.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the parsed search inputs; they are fields rather than properties so they can be
        /// passed to TryParse as out arguments.
        /// </summary>
        private sealed class Criteria
        {
            public string name;
            public int id;
            public int rating;
            public int min_price;
            public int max_price;
            public string platform;
        }
    }
}
