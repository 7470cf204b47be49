/*
 * Holds one order's products, their option lines and its payment methods for PrintMonitor to
 * print. Every value stays a string, and quantities and prices are parsed only at print time. The
 * constructors upper-case names and notes, so name and obs must not be null.
 */
using System.Collections.Generic;

namespace VelraVio
{
    public class OrderProducts
    {
        public string Amount { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Price is later parsed with the invariant culture, so it must use '.' as the decimal
        /// separator, as in "12.50".
        /// </summary>
        public string Price { get; set; }
        public string Obs { get; set; }
        public List<OrderProductOptions> Options { get; set; }

        public OrderProducts(string amount, string name, string price, string obs, List<OrderProductOptions> options)
        {
            Amount = amount;
            Name = name.ToUpper();
            Price = price;
            Obs = obs.ToUpper();
            Options = options;
        }
    }
    
    public class OrderProductOptions
    {
        public string Amount { get; set; }
        public string Name { get; set; }
        public string Price { get; set; }
        
        public OrderProductOptions(string amount, string name, string price)
        {
            Amount = amount;
            Name = name.ToUpper();
            Price = price;
        }
    }
    
    public class Gateways
    {
        public string Name { get; set; }
        public string Paid { get; set; }
        public string Change { get; set; }

        public Gateways(string name, string paid, string change)
        {
            Name = name.ToUpper();
            Paid = paid;
            Change = change;
        }
    }
}
