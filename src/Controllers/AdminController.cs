/*
 * Serves the admin pages that list, show, create, edit and delete Game records through the
 * GameRimEntitity context. Every action except Logout first reads the SiteUser that
 * HomeController.Verify stored in Session["User"]. It then compares that user's email and password
 * with the AdminEmail and AdminPassword app settings. Any other caller gets the Home Index view
 * instead. GET actions load data and fill ViewBag.Developer_Id with a developer list for the
 * forms. POST actions validate, save and redirect to Index, or show the form again with the list
 * refilled. One context lives per controller instance and is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Ead_Project_version_1._1.Models;

namespace Ead_Project_version_1._1.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// Every query and save in this controller goes through this one context, so changes from
        /// an action are written by its own SaveChanges call.
        /// </summary>
        private GameRimEntitity db = new GameRimEntitity();
        /// <summary>
        /// Read once when the type is initialized and shared by all instances; a missing key gives
        /// null.
        /// </summary>
        private static string admin_email = ConfigurationManager.AppSettings["AdminEmail"];
        private static string admin_password = ConfigurationManager.AppSettings["AdminPassword"];

        //
        // GET: /Admin/
        public ActionResult Index()
        {
           
            if (Session["User"] == null)
            {
                
                // Renders the Home Index view directly, without a redirect, so the browser stays
                // on the admin URL.
                return View("../Home/Index");
            }

            else
            {
                SiteUser st = Session["User"] as SiteUser;
            
                // String.Equals here is ordinal and case-sensitive, so an email that differs from
                // the setting only in letter case is not treated as admin.
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    // Include loads each game's Developer in the same query, so the view can show
                    // it without a separate query per row.
                    var games = db.Games.Include(g => g.Developer);
                    return View(games.ToList());
                }
                else
                {
                    return View("../Home/Index");
                }

            }


        }

        //
        // GET: /Admin/Details/5

        public ActionResult Details(int id = 0)
        {

            // The type test sends both a missing session entry and a value of another type to the
            // home view.
            if(!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            else
            {
                SiteUser st = Session["User"] as SiteUser;
               
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    // Find looks up by primary key and returns null for an unknown id, including
                    // the default 0 used when the URL has no id.
                    Game game = db.Games.Find(id);
                    if (game == null)
                    {
                        return HttpNotFound();
                    }
                    return View(game);
                }
                else
                {
                    return View("../Home/Index");
                }
            }

           
        }

        //
        // GET: /Admin/Create

        public ActionResult Create()
        {

            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            else
            {
               
                SiteUser st = Session["User"] as SiteUser;
              
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    // Items use Developer_Id as the value and Developer_Name as the text; the
                    // ViewBag key matches the Game property, so the chosen value binds back to
                    // game.Developer_Id.
                    ViewBag.Developer_Id = new SelectList(db.Developers, "Developer_Id", "Developer_Name");
                    return View();
                }
                else
                {
                    return View("../Home/Index");
                }

            }

          
        }

        //
        // POST: /Admin/Create

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(Game game)
        {
            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }


            else
            {
               
                SiteUser st = Session["User"] as SiteUser;
             
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    // On invalid input nothing is saved, and the form is shown again with the
                    // posted values.
                    if (ModelState.IsValid)
                    {
                        db.Games.Add(game);
                        db.SaveChanges();
                        // Redirecting after a successful post keeps a browser refresh from sending
                        // the form again.
                        return RedirectToAction("Index");
                    }

                    // The fourth argument preselects the developer the user had chosen.
                    ViewBag.Developer_Id = new SelectList(db.Developers, "Developer_Id", "Developer_Name", game.Developer_Id);
                    return View(game);
                }
                else
                {
                    return View("../Home/Index");
                }

            }

            
        }

        //
        // GET: /Admin/Edit/5

        public ActionResult Edit(int id = 0)
        {
            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            else
            {
                SiteUser st = Session["User"] as SiteUser;
                
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    Game game = db.Games.Find(id);
                    if (game == null)
                    {
                        return HttpNotFound();
                    }
                    // The game's current developer is preselected in the edit form.
                    ViewBag.Developer_Id = new SelectList(db.Developers, "Developer_Id", "Developer_Name", game.Developer_Id);
                    return View(game);
                }
                else
                {
                    return View("../Home/Index");
                }

            }

           

            
        }

        //
        // POST: /Admin/Edit/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(Game game)
        {


            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            else
            {
                SiteUser st = Session["User"] as SiteUser;
                
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    if (ModelState.IsValid)
                    {
                        // Attaching the posted game as Modified makes SaveChanges update every
                        // mapped column of the row with its key from the bound values, not just
                        // the fields that changed.
                        db.Entry(game).State = EntityState.Modified;
                        db.SaveChanges();
                        return RedirectToAction("Index");
                    }
                    ViewBag.Developer_Id = new SelectList(db.Developers, "Developer_Id", "Developer_Name", game.Developer_Id);
                    return View(game);
                }
                else
                {
                    return View("../Home/Index");
                }

            }

         
        }

        //
        // GET: /Admin/Delete/5

        public ActionResult Delete(int id = 0)
        {

            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            else
            {
                SiteUser st = Session["User"] as SiteUser;
               
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    // The GET form only shows the game for confirmation; nothing is removed until
                    // the POST.
                    Game game = db.Games.Find(id);
                    if (game == null)
                    {
                        return HttpNotFound();
                    }
                    return View(game);
                }
                else
                {
                    return View("../Home/Index");
                }

            }

          
        }

        //
        // POST: /Admin/Delete/5

        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id)
        {


            // ActionName maps this method to POST /Admin/Delete/{id}, since it cannot share the
            // GET Delete's signature.
            if (!(Session["User"] is SiteUser))
            {
                return View("../Home/Index");
            }

            else
            {
                SiteUser st = Session["User"] as SiteUser;
              
                if ((st.Email.Equals(admin_email) && st.Password.Equals(admin_password)))
                {
                    // The game is loaded by id so that Remove acts on a tracked entity; an id that
                    // no longer exists gives 404.
                    Game game = db.Games.Find(id);
                    if (game == null)
                    {
                        return HttpNotFound();
                    }
                    db.Games.Remove(game);
                    db.SaveChanges();
                    return RedirectToAction("Index");
                }
                else
                {
                    return View("../Home/Index");
                }
                
            }



        }
        public ActionResult Logout()
        {
            
            // Abandon discards the session, with the stored user and any Cart_Id, once the request
            // ends.
            Session.Abandon();
            return RedirectToAction("../Home/Index");
        
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed with the controller, so it never outlives a request.
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
