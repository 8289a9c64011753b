/*
 * Feeds LevelParser.LoadLevel an XML string with a name and an index, then checks the parsed
 * tiles, spawn and camera, here the three levels of defaults for a block's attributes. The
 * assembly attribute makes xUnit run all tests one after another, since the scene tests share
 * static state such as PlayerLoop and the singletons.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelParserTests
{
    [Fact]
    public void BlockAttributesOverrideTheSliceDefaultWhichOverridesTheLayerDefault()
    {
        // An access list such as 'N,E' becomes the flags value N | E, and a block with no
        // attributes takes everything from the defaults above it.
        const string xml = @"<level>
  <heroSpawn x='1' y='0' facingDirection='s' />
  <camera posX='0.5' posY='-0.8' size='2.5' />
  <layer>
    <default floor='Grass' canMove='true' access='N,E' />
    <slice>
      <block />
      <block item='Key' />
    </slice>
    <slice>
      <default floor='Wood' canMove='false' />
      <block />
      <block isMissing='true' canMove='true' floor='Stone1' access='w' item='End' />
    </slice>
  </layer>
</level>";

        var level = LevelParser.LoadLevel("Test", 3, xml);

        Assert.Equal("Test", level.LevelName);
        Assert.Equal(3, level.LevelIndex);
        var t = level.TilesMatrix;
        // Each slice gives one inner array holding its blocks in order.
        Assert.Equal(new[] { 2, 2 }, new[] { t[0].Length, t[1].Length });
        // Layer default only.
        Assert.Equal((false, true, Tile.FloorType.Grass, CardinalPoints.N | CardinalPoints.E, Tile.ItemType.None),
            (t[0][0].isMissing, t[0][0].canMove, t[0][0].Floor, t[0][0].Access, t[0][0].Item));
        Assert.Equal(Tile.ItemType.Key, t[0][1].Item);
        // The slice default overrides the layer default for floor and canMove.
        Assert.Equal((false, Tile.FloorType.Wood, CardinalPoints.N | CardinalPoints.E),
            (t[1][0].canMove, t[1][0].Floor, t[1][0].Access));
        // The block's attributes override both.
        Assert.Equal((true, true, Tile.FloorType.Stone1, CardinalPoints.W, Tile.ItemType.End),
            (t[1][1].isMissing, t[1][1].canMove, t[1][1].Floor, t[1][1].Access, t[1][1].Item));
        // The lowercase 's' still parses as S, as the block's 'w' did for W.
        Assert.Equal((1, 0, CardinalPoints.S), (level.HeroSpawn.x, level.HeroSpawn.y, level.HeroSpawn.facingDirection));
        Assert.Equal((0.5f, -0.8f, 2.5f), (level.CamInfos.posX, level.CamInfos.posY, level.CamInfos.size));
    }
}
