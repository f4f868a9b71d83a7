/*
 * Boots the game host and records each window it opens: Menu opens first and the new player holds
 * ten silver_tooths, then two more frames open Game with StudyRoom as the current room.
 */
using System.Collections.Generic;
using Acme.Merchant;
using Play;
using Xunit;

namespace Obneria.Tests
{
    public class BootTests : Scene
    {
        [Fact]
        public void NewPlayerGetsTenTeethAndTheMenuStartsTheFirstRoom()
        {
            var windows = new List<string>();
            var host = new Host();
            host.WindowOpened += windows.Add;
            host.Run();

            Assert.Equal(new[] { "Menu" }, windows);
            Assert.Equal(10, host.Container.Resolve<MerchantInventory>().Count("silver_tooths"));

            host.Frames(2);
            Assert.Equal(new[] { "Menu", "Game" }, windows);
            Assert.Equal("StudyRoom(Clone)", host.Rooms.CurrentRoom.name);
        }
    }
}
