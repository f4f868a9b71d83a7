using Obneria.Puzzles.InternalPuzzles;
using UnityEngine;
using Xunit;

namespace Obneria.Tests
{
    public class InRoomPuzzleTests : Scene
    {
        [Fact]
        public void BottleFillsAndFiresItsEndOnce()
        {
            var bottle = EngineHost.Load<BottleWithWater>(new GameObject("Bottle"));
            var ended = Count(bottle, "_end");
            EngineHost.Frames(30);
            Assert.Equal(0, ended());

            bottle.WaterUp();
            EngineHost.Frames(60);
            Assert.Equal(0, ended());
            EngineHost.Frames(120);
            Assert.Equal(1, ended());
            Assert.True(Get<GameObject>(bottle, "_water").transform.localScale.y >= 2f);
        }
    }
}
