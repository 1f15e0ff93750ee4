using System.ComponentModel.DataAnnotations;

namespace Ead_Project_version_1._1.Models
{
    public class SiteUser
    {
        [Key]
        public int User_Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Profile_Pic { get; set; }
    }
}
