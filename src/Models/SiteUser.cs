/*
 * Site user entity keyed by User_Id; Email and Password are required, and Profile_Pic may be left
 * null.
 */
using System.ComponentModel.DataAnnotations;

namespace Ead_Project_version_1._1.Models
{
    public class SiteUser
    {
        [Key]
        public int User_Id { get; set; }
        [Required]
        public string Email { get; set; }
        [Required]
        public string Password { get; set; }
        public string Profile_Pic { get; set; }
    }
}
