/*
 * One numbered event slot in the index grid, with completion and floating flags, a colour and the
 * names of the events.
 */
using Microsoft.Maui.Graphics;
using System.Collections.Generic;

namespace Valsano.Models
{
    public class WilsonIndexItem
    {
    	public int EventNumber { get; set; }
    	public bool Completed { get; set; }
    	public bool IsFloating { get; set; }
    	public Color BackgroundColour { get; set; }
        public List<string> Events { get; set; }

        public WilsonIndexItem()
        {
            Events = new List<string>();
        }
    }
}
