/*
 * Data for a delivery cancel cause, with visibility and virtual flags and the order view state to
 * navigate to.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class DeliveryCancelCauseDto
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool IsVisible { get; set; }
        
        public bool IsVirtual { get; set; }

        public OrderViewState NavigateTo { get; set; }
    }
}
