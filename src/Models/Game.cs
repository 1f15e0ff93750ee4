/*
 * Game entity keyed by Game_Id; Developer_Id is the foreign key, and the virtual Developer
 * property lets Entity Framework load that developer lazily.
 */
using System.ComponentModel.DataAnnotations;

namespace Ead_Project_version_1._1.Models
{
    public class Game
    {
        [Key]
        public int Game_Id { get; set; }
        public string Game_Name { get; set; }
        public int Developer_Id { get; set; }
        public virtual Developer Developer { get; set; }
        public int Rating { get; set; }
        public int Price { get; set; }
        public string PlatForm { get; set; }
    }
}
