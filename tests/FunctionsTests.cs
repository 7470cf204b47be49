/*
 * Checks the line splitting on a short text with a narrower width after the first line.
 */
using Xunit;

namespace VelraVio.Tests
{
    public class FunctionsTests
    {
        [Fact]
        public void TextIsBrokenAtSpacesAndALongWordIsCut()
        {
            // After "ab cd" fills the 5-column first line, "hijklmn" has no space within 3
            // columns, so it is cut into hij, klm and n.
            Assert.Equal(new[] { "ab cd", "efg", "hij", "klm", "n" },
                Functions.PrepareTextWithDiferentSizes("ab cd efg hijklmn", 5, 3));
            Assert.Equal(new[] { "ab cd" }, Functions.PrepareTextWithDiferentSizes("ab cd", 5, 3));
        }
    }
}
