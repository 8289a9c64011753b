/*
 * Carries a rebuilt tile matrix and the shift of the hero spawn from EditorPuzzleBehaviour to
 * EditorSceneManager.
 */
using RibotFramework;

public class OnLevelStructureChanged : Event
{
    public Tile[][] TileMatrix { get; private set; }
    public int HeroSpawnXOffset { get; private set; }
    public int HeroSpawnYOffset { get; private set; }

    public OnLevelStructureChanged(Tile[][] tileMatrix, int heroSpawnXOffset, int heroSpawnYOffset)
    {
        TileMatrix = tileMatrix;
        HeroSpawnXOffset = heroSpawnXOffset;
        HeroSpawnYOffset = heroSpawnYOffset;
    }
}
