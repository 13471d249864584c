using System.IO;
using App.Logowarki;
using Xunit;

namespace Tests
{
    public class LogerTests
    {
        [Fact]
        public void FileLogerAppendsDatedLines()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var log = new FileLoger(path);
            log.WriteToFile("first");
            log.Debug("second");
            var lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" first", lines[0]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d ", lines[1]);
        }
    }
}
