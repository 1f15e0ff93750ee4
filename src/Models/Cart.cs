/*
 * Cart row keyed by Cart_Id, holding its owner's User_Id and a purchase date stored as text.
 */
using System.ComponentModel.DataAnnotations;

namespace Ead_Project_version_1._1.Models
{
    public class Cart
    {
        [Key]
        public int Cart_Id { get; set; }
        public int User_Id { get; set; }
        public string Purchase_Date { get; set; }
    }
}
