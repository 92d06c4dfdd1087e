/*
 * Organization record sent along with a Terminal: names, addresses, a numeric tax number and an
 * IikoUid string.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Organization
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string LegalName { get; set; }
        public string Address { get; set; }
        public string LegalAddress { get; set; }
        public long TaxNumber { get; set; }
        public string IikoUid { get; set; }
    }
}
