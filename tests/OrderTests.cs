/*
 * Builds the sample order from its JSON and checks the fields Order exposes: the number, the
 * customer, the product names, each product's options and the payment change.
 */
using System.Linq;
using Xunit;

namespace VelraVio.Tests
{
    public class OrderTests
    {
        [Fact]
        public void QueueEntryGivesShortNamesAndOptionsJoinedToTheirItem()
        {
            var order = Sample.Order();

            Assert.Equal("000123", order.OrderNumber);
            Assert.Equal("MARIA DA SILVA", order.CustomerName);
            // A short name replaces the full one only when it is not blank.
            Assert.Equal(new[] { "PIZZA CALABRESA", "REFRIGERANTE 2L" }, order.Products.Select(p => p.Name));
            // Options belong to the product they follow, so the first product holds exactly one
            // and the second holds none.
            var option = Assert.Single(order.Products[0].Options);
            Assert.Equal("BORDA CATUPIRY", option.Name);
            Assert.Empty(order.Products[1].Options);
            Assert.Equal("100.00", Assert.Single(order.Gateways).Change);
        }
    }
}
