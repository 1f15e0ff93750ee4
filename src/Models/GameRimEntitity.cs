/*
 * Entity Framework context with one set for each entity: games, developers, site users and carts.
 */
using System.Data.Entity;

namespace Ead_Project_version_1._1.Models
{
    public class GameRimEntitity : DbContext
    {
        public DbSet<Game> Games { get; set; }
        public DbSet<Developer> Developers { get; set; }
        public DbSet<SiteUser> SiteUsers { get; set; }
        public DbSet<Cart> Carts { get; set; }
    }
}
