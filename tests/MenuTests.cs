using System.IO;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void SettingsAreKeptAcrossRuns()
        {
            using (Session s = new Session())
            {
                Assert.Contains("slider Sensibility: 1", s.Show());
                s.Run("slide Sensibility 2.5", "type PlayerName Ada");
                s.Restart();
                string screen = s.Show();
                Assert.Contains("slider Sensibility: 2.5", screen);
                Assert.Contains("text SensibilityLabel: \"Sensibility: 2.5\"", screen);
            }
        }
    }
}
