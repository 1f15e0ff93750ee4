/*
 * Site user store backed by its own Entity Framework context; a lookup returns the first user
 * matching both email and password, or null, and an add saves at once.
 */
using System.Linq;

namespace Ead_Project_version_1._1.Models
{
    public class Repository_Site_User : IRepository_SiteUser
    {
        private GameRimEntitity db = new GameRimEntitity();

        public SiteUser First(string email, string password)
        {
            return db.SiteUsers.FirstOrDefault(x => x.Email == email && x.Password == password);
        }

        public void Add(SiteUser user)
        {
            db.SiteUsers.Add(user);
            db.SaveChanges();
        }
    }
}
