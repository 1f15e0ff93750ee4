/*
 * Developer entity, an integer key and a name, referenced by Game.Developer_Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Ead_Project_version_1._1.Models
{
    public class Developer
    {
        [Key]
        public int Developer_Id { get; set; }
        public string Developer_Name { get; set; }
    }
}
