using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Ead_Project_version_1._1.Models;

namespace Ead_Project_version_1._1.Controllers
{

    public class HomeController : Controller
    {

        private IRepository_SiteUser gre_repo;
        private GameRimEntitity gre = new GameRimEntitity();

        public HomeController(IRepository_SiteUser user)
        {
            gre_repo = user;


        }


        // GET : index
        public ActionResult Index()
        {
            return View();
        }

        public JsonResult SearchResult()
        {
            String game = Request["name"];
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
            SiteUser st = null;
           
        
          st=gre_repo.First(data.Email,data.Password);


            if (st != null)
            {
               

                Session["User"] = st;

                if ((st.Email.Equals("Admin") && st.Password.Equals("Admin")))
                {
                    return RedirectToAction("../Admin/Index");
                }

                else 
                {
                    Cart c = new Cart();

                    c.Purchase_Date = DateTime.Now.ToString();
                    c.User_Id = st.User_Id;
                    gre.Carts.Add(c);
                    gre.SaveChanges();
                    List<Cart> carts = gre.Carts.Where(x => x.User_Id == st.User_Id).ToList();
                    Cart n = carts.Last();
                  
                    Session["Cart_Id"] = n.Cart_Id;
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
            bool result = gre.SiteUsers.Where(x => x.Email.Equals(email)).Count() == 0;
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Search()
        {
            Criteria c = new Criteria();
            c.name = Request["name"].ToString();
            c.id = 0;
            c.rating = 0;
            c.min_price = 0;
            c.max_price = 0;

            if (!Request["g_id"].ToString().Equals(""))
            {
                c.id = int.Parse(Request["g_id"].ToString());
            }
            if (!Request["rating"].ToString().Equals(""))
            {
                c.rating = int.Parse(Request["rating"].ToString());
            }
            if (!Request["min_price"].ToString().Equals(""))
            {
                c.min_price = int.Parse(Request["min_price"].ToString());
            }
            if (!Request["max_price"].ToString().Equals(""))
            {
                c.max_price = int.Parse(Request["max_price"].ToString());
            }
            c.platform = Request["platform"].ToString();


            var list_results = gre.Games.Where(x => x.Game_Name == c.name || x.Game_Id == c.id ||
                x.Rating == c.rating || (x.Price > c.min_price && x.Price < c.max_price) || x.PlatForm == c.platform).ToList();
            return View(list_results);
        }
        public ActionResult Register_User()
        {

            SiteUser su = new SiteUser();
            if (TryUpdateModel(su))
            {
                var file = Request.Files["profile"];
                if (file != null && file.ContentLength > 0)
                {
                    string folder = Server.MapPath("~/images/profile_images/");
                    string fileName = Path.GetFileName(file.FileName);
                    string target = folder + fileName;
                    string fullFolder = Path.GetFullPath(folder);
                    if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        fullFolder += Path.DirectorySeparatorChar;
                    }
                    if (string.IsNullOrEmpty(fileName) ||
                        !Path.GetFullPath(target).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase) ||
                        Path.GetFullPath(target).Length <= fullFolder.Length)
                    {
                        return HttpNotFound();
                    }
                    file.SaveAs(target);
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
