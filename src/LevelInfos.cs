/*
 * Bundles one level's name, index, tile grid, hero spawn and camera framing. Clone produces copies
 * whose tiles, spawn and camera data can be changed without touching the original.
 */
using System;
using System.IO;
using static CameraManager;

public class LevelInfos
{
    public string LevelName { get; private set; }
    public int LevelIndex { get; private set; }
    public Tile[][] TilesMatrix { get; private set; }
    public HeroSpawn HeroSpawn { get; private set; }
    public CameraInfos CamInfos { get; private set; }
    
    public LevelInfos(string levelName, int levelIndex, Tile[][] tilesMatrix, HeroSpawn heroSpawn, CameraInfos camInfos)
    {
        LevelName = levelName;
        LevelIndex = levelIndex;
        TilesMatrix = tilesMatrix;
        HeroSpawn = heroSpawn;
        CamInfos = camInfos;
    }

    public LevelInfos Clone()
    {
        // Each row is copied at its own length, so a ragged grid stays ragged, and each Tile is
        // rebuilt from its fields.
        var tiles = new Tile[TilesMatrix.Length][];
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i] = new Tile[TilesMatrix[i].Length];
            for (int j = 0; j < tiles[i].Length; j++)
            {
                var t = TilesMatrix[i][j];
                tiles[i][j] = new Tile(t.isMissing, t.canMove, t.Floor, t.Access, t.Item, t.NameTag);
            }
        }

        var h = new HeroSpawn(this.HeroSpawn.x, this.HeroSpawn.y, this.HeroSpawn.facingDirection);
        var c = new CameraInfos(CamInfos.posX, CamInfos.posY, CamInfos.size);
        return new LevelInfos(LevelName, LevelIndex, tiles, h, c);
    }

    public static string GetLevelDisplayName(string originalName)
    {
        // Drops everything up to the first underscore, then the extension: "03_Forest.txt" gives
        // "Forest". With no underscore, IndexOf returns -1, so the whole name is kept apart from
        // its extension.
        return Path.GetFileNameWithoutExtension(originalName.Substring(originalName.IndexOf('_') + 1));
    }
}
