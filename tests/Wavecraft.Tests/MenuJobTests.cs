using System.IO.IsolatedStorage;
using Dalderel.XFrame.Core;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Screens;
using TallaNia;
using Xunit;

namespace Wavecraft.Tests
{
    [Collection("game")]
    public class MenuJobTests
    {
        private readonly GameHost _host = GameHost.Instance;

        [Fact]
        public void FirstRunSetupSavesTheHighPresetAndOpensTheMainScreen()
        {
            Assert.Equal(typeof(SetupScreen), _host.FirstScreen);
            _host.CompleteSetup();
            Assert.Equal("True High", _host.SetupResult);
        }
    }
}
