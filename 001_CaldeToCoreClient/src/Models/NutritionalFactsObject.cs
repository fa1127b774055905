/*
 * Shape of a nutrition lookup result: a list of foods, each holding either an inner food with
 * nutrient name, unit and value entries, or an error string.
 */
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class NutritionalFactsObject
    {
        public List<FoodOuter> Foods { get; set; }
    }

    public class FoodOuter
    {
        public FoodInner Food { get; set; }
        public string Error { get; set; }
    }

    public class FoodInner
    {
        public List<Nutrient> nutrients { get; set; }
    }

    public class Nutrient
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public decimal Value { get; set; }
    }
}
