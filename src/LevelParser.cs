/*
 * Builds LevelInfos from level XML or from a fixed template. LoadLevel reads heroSpawn, camera and
 * layer elements; each layer holds slices (rows) of blocks, and every tile field falls back from
 * the element's own attribute to the current slice default, then the layer default. The
 * per-attribute helpers share that precedence, and every loaded level passes through
 * ValidateLevel, which fills in a name, a non-empty matrix and an in-range hero spawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public static partial class LevelParser
{
    #region Methods
    /// <summary>
    /// Hand-made 2x2 level that skips ValidateLevel; the outer index is the row, as with
    /// LoadLevel's slices. Cell [1][0] is missing with no floor, the hero starts on [0][0] facing E
    /// and [1][1] holds the End item.
    /// </summary>
    public static LevelInfos CreateTemplateLevel()
    {
        Tile[][] tilesMatrix = new Tile[2][];
        for (int i = 0; i < 2; i++)
        {
            tilesMatrix[i] = new Tile[2];
        }

        tilesMatrix[0][0] = new Tile(false, true, Tile.FloorType.Stone1, CardinalPoints.E, Tile.ItemType.None);
        tilesMatrix[0][1] = new Tile(false, true, Tile.FloorType.Stone2, CardinalPoints.S | CardinalPoints.W, Tile.ItemType.None);
        tilesMatrix[1][0] = new Tile(true, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None);
        tilesMatrix[1][1] = new Tile(false, true, Tile.FloorType.Stone1, CardinalPoints.N, Tile.ItemType.End);

        return new LevelInfos(
            levelName: "New Level",
            levelIndex: 0,
            tilesMatrix: tilesMatrix,
            heroSpawn: new HeroSpawn(0, 0, CardinalPoints.E),
            camInfos: new CameraManager.CameraInfos(0f, -0.8f, 2f));
    }

    /// <summary>
    /// levelName and levelIndex go straight to ValidateLevel; only levelXML is parsed. Malformed
    /// XML is logged and rethrown, so callers get the exception rather than a default level.
    /// </summary>
    public static LevelInfos LoadLevel(string levelName, int levelIndex, string levelXML)
    {
        XmlDocument xml = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities named in the
        // level text.
        xml.XmlResolver = null;
        try
        {
            xml.LoadXml(levelXML);
        }
        catch (Exception err)
        {
            Debug.LogError(err.Message);
            throw;
        }

        List<List<Tile>> tilesList = new List<List<Tile>>();
        HeroSpawn heroSpawn = null;
        CameraManager.CameraInfos camInfos = new CameraManager.CameraInfos();

        // Fixed en-US casing rules make title-casing give the same result on every device locale.
        TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;

        // Element names match case-insensitively; other elements are skipped, and a repeated
        // heroSpawn or camera replaces the earlier one.
        foreach (XmlNode childNode in xml.DocumentElement.ChildNodes) // Layers
        {
            if (childNode.Name.ToLower() == "herospawn")
            {
                heroSpawn = GetHeroSpawn(childNode, textInfo);
            }
            else if (childNode.Name.ToLower() == "camera")
            {
                camInfos = GetCameraInfos(childNode);
            }
            else if (childNode.Name.ToLower() == "layer")
            {
                // Starting layer default: present, movable, no floor, access or item; a
                // layer-level default element replaces it for the slices after it.
                Tile defaultTileLayer = new Tile(false, true, Tile.FloorType.None, CardinalPoints.None, Tile.ItemType.None);

                foreach (XmlNode node in childNode) // Rows
                {
                    // Reset for each child of the layer, so a layer-level default is built with no
                    // slice default and inherits only from the previous layer default.
                    Tile defaultTileSlice = null;

                    if (node.Name.ToLower() == "default")
                    {
                        defaultTileLayer = GetDefaultTileFromParameters(node, textInfo, defaultTileSlice, defaultTileLayer);
                    }
                    else if (node.Name.ToLower() == "slice")
                    {
                        // Every slice appends a row to one shared list, so slices of all layers
                        // are concatenated in document order, not overlaid; rows may differ in
                        // length.
                        defaultTileSlice = null;
                        tilesList.Add(new List<Tile>());

                        foreach (XmlNode tile in node) // Collums
                        {
                            if (tile.Name.ToLower() == "default")
                            {
                                // A slice default affects only the blocks after it, and a second
                                // one in the same slice inherits from the first.
                                defaultTileSlice = GetDefaultTileFromParameters(tile, textInfo, defaultTileSlice, defaultTileLayer);
                            }
                            else if (tile.Name.ToLower() == "block")
                            {
                                // Example: layer default floor="Grass", slice default
                                // canMove="false", then <block item="Key"/> gives a present,
                                // non-movable Grass tile with no access and a Key.
                                Tile sliceTile = GetDefaultTileFromParameters(tile, textInfo, defaultTileSlice, defaultTileLayer);
                                tilesList[tilesList.Count - 1].Add(sliceTile);
                            }
                        }
                    }
                }
            }
        }

        // Convert tilesList to arrays
        Tile[][] tilesMatrix = new Tile[tilesList.Count][];
        for (int i = 0; i < tilesList.Count; i++)
        {
            tilesMatrix[i] = tilesList[i].ToArray();
        }

        return ValidateLevel(levelName, levelIndex, tilesMatrix, heroSpawn, camInfos);
    }

    /// <summary>
    /// A null or empty name becomes "New Level", and a matrix with no rows gets one empty row so
    /// tilesMatrix[0] can be read.
    /// </summary>
    public static LevelInfos ValidateLevel(string levelName, int levelIndex, Tile[][] tilesMatrix, HeroSpawn heroSpawn, CameraManager.CameraInfos camInfos)
    {
        if (string.IsNullOrEmpty(levelName))
        {
            levelName = "New Level";
        }

        if (tilesMatrix.Length == 0)
        {
            tilesMatrix = new Tile[][] { new Tile[0] };
        }

        if (tilesMatrix[0].Length == 0)
        {
            tilesMatrix[0] = new Tile[0];
        }

        // A missing or out-of-range spawn is logged and replaced by (0, 0) facing E. y picks the
        // row and x the column in it: with row lengths 2 and 3, (2, 1) is kept but (2, 0) is
        // replaced.
        if (heroSpawn == null)
        {
            Debug.LogError($"No hero spawn found\nCreating a default one");
            heroSpawn = new HeroSpawn(0, 0, CardinalPoints.E);
        }
        else if (heroSpawn.x < 0 || heroSpawn.y < 0 || heroSpawn.y >= tilesMatrix.Length || heroSpawn.x >= tilesMatrix[heroSpawn.y].Length)
        {
            Debug.LogError($"Hero spawn not valid\nCreating a default one");
            heroSpawn = new HeroSpawn(0, 0, CardinalPoints.E);
        }

        return new LevelInfos(levelName, levelIndex, tilesMatrix, heroSpawn, camInfos);
    }

    /// <summary>
    /// Every call logs an error, sets filePath empty and returns false without using the other
    /// arguments.
    /// </summary>
    public static bool TrySaveLevel(Tile[][] tilesMatrix, HeroSpawn heroSpawn, string currentLevelName, float cameraPositionX, float cameraPositionY, float cameraSize, bool saveAs, out string filePath)
    {
        filePath = string.Empty;
        Debug.LogError($"Can't save in this release");
        return false;
    }

    /// <summary>
    /// Checks if a default tile node in XML is valid
    /// to set the values if they are not set in the node
    /// </summary>
    private static Tile GetDefaultTileFromParameters(XmlNode node, TextInfo textInfo, Tile defaultTileSlice, Tile defaultTileLayer)
    {
        // Each field resolves on its own, so a block can take its floor from the slice default and
        // its item from the layer default; default elements are built by this same call, which is
        // how they chain.
        return new Tile(
                GetIsMissingNode(node, textInfo, defaultTileSlice, defaultTileLayer),
                GetCanMoveNode(node, defaultTileSlice, defaultTileLayer),
                GetFloorNode(node, textInfo, defaultTileSlice, defaultTileLayer),
                GetAccessNode(node, textInfo, defaultTileSlice, defaultTileLayer),
                GetItemNode(node, textInfo, defaultTileSlice, defaultTileLayer));
    }

    /// <summary>
    /// A present but unparseable value gives false with no fallback to the defaults; GetCanMoveNode
    /// behaves the same.
    /// </summary>
    private static bool GetIsMissingNode(XmlNode node, TextInfo textInfo, Tile defaultTileSlice, Tile defaultTileLayer)
    {
        XmlNode isMissingNode = node?.Attributes.GetNamedItem("isMissing");
        bool isMissing = false;

        if (isMissingNode != null)
        {
            // Title-casing writes back into the XML attribute, changing the loaded document in
            // place.
            isMissingNode.Value = textInfo.ToTitleCase(isMissingNode.Value);
            bool.TryParse(isMissingNode.Value, out isMissing);
        }
        else if (defaultTileSlice != null)
        {
            isMissing = defaultTileSlice.isMissing;
        }
        else
        {
            isMissing = defaultTileLayer.isMissing;
        }

        return isMissing;
    }

    /// <summary>
    /// Returns null unless x, y and facingDirection all exist, x and y parse as integers and the
    /// direction passes IsDirectionValid; ValidateLevel then supplies the default spawn.
    /// </summary>
    private static HeroSpawn GetHeroSpawn(XmlNode node, TextInfo textInfo)
    {
        XmlNode xPosNode = node?.Attributes.GetNamedItem("x");
        XmlNode yPosNode = node?.Attributes.GetNamedItem("y");
        XmlNode facingDirectionNode = node?.Attributes.GetNamedItem("facingDirection");

        if (xPosNode == null || yPosNode == null || facingDirectionNode == null)
        {
            return null;
        }

        xPosNode.Value = textInfo.ToTitleCase(xPosNode.Value);
        yPosNode.Value = textInfo.ToTitleCase(yPosNode.Value);
        facingDirectionNode.Value = textInfo.ToTitleCase(facingDirectionNode.Value);

        CardinalPoints direction = facingDirectionNode.Value.ToAccessType();

        if (!int.TryParse(xPosNode.Value, out var xPos) || !int.TryParse(yPosNode.Value, out var yPos) || !direction.IsDirectionValid())
        {
            return null;
        }

        return new HeroSpawn(xPos, yPos, direction);
    }

    /// <summary>
    /// Parsed with the invariant culture, so "-0.8" reads the same on every locale. The parsed
    /// values are stored only when all three attributes exist and parse; otherwise the result stays
    /// freshly constructed and a parse failure is logged.
    /// </summary>
    private static CameraManager.CameraInfos GetCameraInfos(XmlNode node)
    {
        CameraManager.CameraInfos res = new CameraManager.CameraInfos();
        XmlNode camNodePosX = node?.Attributes.GetNamedItem("posX");
        XmlNode camNodePosY = node?.Attributes.GetNamedItem("posY");
        XmlNode camNodeSize = node?.Attributes.GetNamedItem("size");

        if (camNodePosX == null || camNodePosY == null || camNodeSize == null)
        {
            return res;
        }

        if (!float.TryParse(camNodePosX.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float posX))
        {
            Debug.LogError($"camNodePosX.Value {camNodePosX.Value}");
            return res;
        }
        if (!float.TryParse(camNodePosY.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float posY))
        {
            Debug.LogError($"camNodePosY.Value {camNodePosY.Value}");
            return res;
        }
        if (!float.TryParse(camNodeSize.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float size))
        {
            Debug.LogError($"camNodeSize.Value {camNodeSize.Value}");
            return res;
        }

        res.posX = posX;
        res.posY = posY;
        res.size = size;

        return res;
    }

    private static bool GetCanMoveNode(XmlNode node, Tile defaultTileSlice, Tile defaultTileLayer)
    {
        XmlNode canMoveNode = node?.Attributes.GetNamedItem("canMove");
        bool canMove = false;

        if (canMoveNode != null)
        {
            bool.TryParse(canMoveNode.Value, out canMove);
        }
        else if (defaultTileSlice != null)
        {
            canMove = defaultTileSlice.canMove;
        }
        else
        {
            canMove = defaultTileLayer.canMove;
        }
        return canMove;
    }

    /// <summary>
    /// This Enum.TryParse overload is case-sensitive and the value is not title-cased, so "Grass"
    /// parses but "grass" yields None, the zero value; numeric strings are accepted too.
    /// </summary>
    private static Tile.FloorType GetFloorNode(XmlNode node, TextInfo textInfo, Tile defaultTileSlice, Tile defaultTileLayer)
    {
        XmlNode floorNode = node?.Attributes.GetNamedItem("floor");
        Tile.FloorType floorTile;

        if (floorNode != null)
        {
            Enum.TryParse(floorNode.Value, out floorTile);
        }
        else if (defaultTileSlice != null)
        {
            floorTile = defaultTileSlice.Floor;
        }
        else
        {
            floorTile = defaultTileLayer.Floor;
        }

        return floorTile;
    }

    /// <summary>
    /// The title-cased value is converted with ToAccessType and used as returned, with no fallback
    /// to the defaults.
    /// </summary>
    private static CardinalPoints GetAccessNode(XmlNode node, TextInfo textInfo, Tile defaultTileSlice, Tile defaultTileLayer)
    {
        XmlNode accessNode = node?.Attributes.GetNamedItem("access");
        CardinalPoints accessTile;

        if (accessNode != null)
        {
            accessNode.Value = textInfo.ToTitleCase(accessNode.Value);
            accessTile = accessNode.Value.ToAccessType();
        }
        else if (defaultTileSlice != null)
        {
            accessTile = defaultTileSlice.Access;
        }
        else
        {
            accessTile = defaultTileLayer.Access;
        }
        return accessTile;
    }

    /// <summary>
    /// Parsed like the floor: case-sensitive names, and a failed parse yields None rather than a
    /// default's item.
    /// </summary>
    private static Tile.ItemType GetItemNode(XmlNode node, TextInfo textInfo, Tile defaultTileSlice, Tile defaultTileLayer)
    {
        XmlNode itemNode = node?.Attributes.GetNamedItem("item");
        Tile.ItemType itemTile;

        if (itemNode != null)
        {
            Enum.TryParse(itemNode.Value, out itemTile);
        }
        else if (defaultTileSlice != null)
        {
            itemTile = defaultTileSlice.Item;
        }
        else
        {
            itemTile = defaultTileLayer.Item;
        }
        return itemTile;
    }

    /// <summary>
    /// Unlike LoadLevel's starting layer default, the floor is Grass rather than None.
    /// </summary>
    public static Tile GetEmptyTile()
    {
        return new Tile(false, true, Tile.FloorType.Grass, CardinalPoints.None, Tile.ItemType.None);
    }
    #endregion
}
