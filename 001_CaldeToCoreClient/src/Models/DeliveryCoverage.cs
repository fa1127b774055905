/*
 * A named coverage area with a Lat/Lon pair and a Points list of coordinate pairs, created empty
 * so Add works at once.
 */
using System;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class DeliveryCoverage
    {
        public DeliveryCoverage()
        {
            Points = new List<Tuple<double, double>>();
        }

        public double Lat { get; set; }
        public double Lon { get; set; }
        public string Name { get; set; }
        public List<Tuple<double, double>> Points { get; set; }
    }
}
