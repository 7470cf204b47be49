/*
 * Turns a dynamic, JSON-like order object into a flat record of strings for one order. It reads
 * four collections from the input: "order_gateways", "order_item", "order_items_options" and
 * "order". It builds the payment gateways first, then the products with their options attached,
 * and then the header, customer, address and totals fields. Products and options use their short
 * name in place of the full name when the short name is not blank.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace VelraVio {
    public class Order {
        public string CompanyName { get; set; }
        public string OrderNumber { get; set; }
        public string Origin { get; set; }
        public string Date { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone1 { get; set; }
        public string CustomerPhone2 { get; set; }
        public string IFoodCentralPhone { get; set; }
        public string CustomerDoc { get; set; }
        public string Address { get; set; }
        public string Neighborhood { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Complement { get; set; }
        public string Reference { get; set; }
        public string Zipcode { get; set; }
        public string SubTotal { get; set; }
        public string Total { get; set; }
        public string Discount { get; set; }
        public string DeliveryTax { get; set; }
        public List<OrderProducts> Products { get; set; }
        public List<Gateways> Gateways { get; set; }

        /// <summary>
        /// The input must hold the four collections and be indexable by string key. "order" must
        /// have at least one element, because only its first element is read.
        /// </summary>
        public Order(dynamic order) {

            List<Gateways> Gateways = new List<Gateways>();
            // Gateways are added in the order they appear in the input. Each gateway's name, paid
            // amount and change are stored as strings.
            foreach (dynamic gateway in order["order_gateways"]) {
                Gateways.Add(new Gateways(Convert.ToString(gateway["name"]), Convert.ToString(gateway["paid"]), Convert.ToString(gateway["change"])));
            }
            this.Gateways = Gateways;

            List<OrderProducts> Products = new List<OrderProducts>();
            foreach (dynamic item in order["order_item"]) {
                List<OrderProductOptions> Options = new List<OrderProductOptions>();
                // Every option in the order is checked against every item, so the work grows as
                // items times options. For example, with items 1 and 2, an option whose
                // order_item_id is 2 goes only to the second product. An option that matches no
                // item is not used.
                foreach (dynamic option in order["order_items_options"]) {
                    if (item["id"] == option["order_item_id"]) {
                        string name = Convert.ToString(option["item_name"]);
                        // A missing short name keeps the full name. A short name made only of
                        // spaces also keeps it, so "  " leaves item_name in place.
                        if (option["item_small_name"] != null) {
                            string smallName = Convert.ToString(option["item_small_name"]);
                            if (smallName.Trim().Length > 0) {
                                name = smallName;
                            }
                        }
                        Options.Add(new OrderProductOptions(Convert.ToString(option["amount"]), name, Convert.ToString(option["price"])));
                    }
                }
                string Name = Convert.ToString(item["product_name"]);
                // Products use the same rule: product_small_name replaces product_name only when
                // it is present and not blank.
                if (item["product_small_name"] != null) {
                    string SmallName = Convert.ToString(item["product_small_name"]);
                    if (SmallName.Trim().Length > 0) {
                        Name = SmallName;
                    }
                }
                Products.Add(new OrderProducts(Convert.ToString(item["amount"]), Name, Convert.ToString(item["price"]), Convert.ToString(item["obs"]), Options));
            }
            this.Products = Products;

            // All remaining fields come from this first record alone.
            dynamic ordemD = order["order"][0];
            // Company name, origin and customer name are upper-cased. The other text fields keep
            // their case as received.
            this.CompanyName = Convert.ToString(ordemD["company_name"]).ToUpper();

            this.OrderNumber = Convert.ToString(ordemD["id_formatted"]);
            this.Origin = Convert.ToString(ordemD["origin"]).ToUpper();
            this.Date = Convert.ToString(ordemD["date"]);

            this.CustomerName = Convert.ToString(ordemD["customer_name"]).ToUpper();
            this.CustomerPhone1 = Convert.ToString(ordemD["phone1"]);
            this.CustomerPhone2 = Convert.ToString(ordemD["phone2"]);
            this.IFoodCentralPhone = Convert.ToString(ordemD["ifood_central_phone"]);
            this.CustomerDoc = Convert.ToString(ordemD["doc"]);

            this.Address = Convert.ToString(ordemD["customer_address"]);
            this.Neighborhood = Convert.ToString(ordemD["customer_address_neighborhood"]);
            this.City = Convert.ToString(ordemD["customer_address_city"]);
            this.State = Convert.ToString(ordemD["customer_address_state"]);
            this.Complement = Convert.ToString(ordemD["customer_address_complement"]);
            this.Reference = Convert.ToString(ordemD["customer_address_reference"]);
            this.Zipcode = Convert.ToString(ordemD["customer_address_zipcode"]);

            // Totals are kept as strings and are not parsed, so their number format stays as it
            // came in.
            this.SubTotal = Convert.ToString(ordemD["subtotal"]);
            this.Total = Convert.ToString(ordemD["total"]);
            this.Discount = Convert.ToString(ordemD["discount"]);
            this.DeliveryTax = Convert.ToString(ordemD["delivery_tax"]);
            
        }
    }
}
