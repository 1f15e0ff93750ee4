/*
 * Finds a site user by exact email and password, or adds one.
 */
namespace Ead_Project_version_1._1.Models
{
    public interface IRepository_SiteUser
    {
        SiteUser First(string email, string password);
        void Add(SiteUser user);
    }
}
