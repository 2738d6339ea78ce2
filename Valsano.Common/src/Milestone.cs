/*
 * Milestone with a target, current count, progress value, unlock state, date and a junior flag;
 * nothing here computes Progress.
 */
using System;

namespace Valsano.Common
{
    public class Milestone
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public bool IsUnlocked { get; set; }
        public int Target { get; set; }
        public int Current { get; set; }
        public double Progress { get; set; }
        public bool IsJunior { get; set; }
    }
}
