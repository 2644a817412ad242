/*
 * Result of a postcode lookup: town, postcode and county are held once on the list, each Address
 * carries its own organisation and address lines, and an Error string travels alongside.
 */
using System.Collections.Generic;

namespace melvoza.Models
{
    public class AddressList
    {
        public string Error { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public string County { get; set; }
        public List<Address> Addresses { get; set; }
    }
    public class Address 
    {
        public string Organisation  { get; set; }
        public string Department     { get; set; }
        public string Address1        { get; set; }
        public string Address2        { get; set; }
        public string ShortAddress     { get; set; }
    }
}
