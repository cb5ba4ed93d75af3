/*
 * Paints a fog-of-war minimap into a Texture2D built from the generated Map and draws unit blips
 * over it with immediate-mode GUI. Update waits for map.mapReady, then builds the texture,
 * discovery grid and unit arrays once. After that, each frame it records the player position,
 * refreshes enemy and neutral sightings and, outside debug mode, paints newly discovered cells.
 * OnGUI finds the panel origin, and DrawMap either samples a window of the texture centred on the
 * player or scales the whole texture to the screen in fullscreen. All painting goes through the
 * FillRegion helpers, followed by Apply.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class Minimap : MonoBehaviour
{
    public Map map;
    public Texture2D blip;
    public Texture2D clutter;
    public Texture2D spawnTexture;
    public Color fullscreenTint;
    public Color undiscoveredTint;
    public Color discoveredTint;
    public Color clutterTint;
    public Color floorTint;
    public Color enemyUnseenTint;
    public int backgroundSize;
    public int mapSize;
    public int cellSize;
    public int fullscreenOffset;
    public int mapDiscoveryDist;
    public int enemyDiscoveryDist;
    public bool debugMode;

    private static int sBorderSize = 1; // minimap border in pixels
    private bool miniMapLoaded;
    private bool fullscreen;

    // The ratio of the width to the height 
    private float aspectRatio;
    // The percentage (0-1) of the map width or height to be visible
    private float horizWindow;
    // vertWindow is a derived property (horizWindow * aspectRatio)
    private float vertWindow;

    /// <summary>
    /// mapDiscovery is true for each cell already painted into mainTexture; cells are painted once
    /// on discovery, while objective cells are repainted on every pass.
    /// </summary>
    private bool[,] mapDiscovery;
    private CellType[,] mapWalls;
    private CellObject[,] mapCells;
    private ClutterObject[,] mapClutter;

    private Vector3 lastPlayerPosition;
    /// <summary>
    /// The enemy arrays run parallel to enemyObjects. They hold the last seen position, a countdown
    /// that is 1 while in range and falls by the frame time outside it, and whether the enemy is in
    /// range this frame.
    /// </summary>
    private Vector3[] lastEnemyPosition;
    private float[] lastEnemyTimeout;
    private bool[] enemyDiscovery;
    private float enemyDiscoveryDistSqr;
    /// <summary>
    /// neutralDiscovery latches true once a neutral comes within enemyDiscoveryDist and is never
    /// cleared.
    /// </summary>
    private bool[] neutralDiscovery;

    private GameObject playerObject;
    private GameObject[] enemyObjects;
    private GameObject[] neutralObjects;
    private Texture2D mainTexture;

    void Update()
    {
        // the minimap relies on the map being fully created, so wait around
        // until that work is finished
        if (!miniMapLoaded && map.mapReady)
        {
            // load or generate our minimap texture
            if (debugMode)
            {
                mainTexture = map.MapDebugTexture(cellSize, sBorderSize);
            }
            else
            {
                mainTexture = map.MapTexture(cellSize, sBorderSize, undiscoveredTint);
            }

            // Set up the discovery mechanism
            mapDiscovery = new bool[map.Width, map.Height];
            // Wall types, cell objects and clutter are cached so the discovery pass can index them
            // by cell.
            mapWalls = map.Walls;
            mapCells = map.Cells;
            mapClutter = map.Clutter;
            for (int i = 0; i < map.Width; i++)
            {
                for (int j = 0; j < map.Height; j++)
                {
                    mapDiscovery[i, j] = false;
                }
            }

            // The player spawn is stamped before any discovery, so its 3x3 block is already marked
            // discovered and UpdateDiscovery skips it.
            UpdateSpawn(map.PlayerSpawn, Utils.UnitColor(UnitType.Player));
            mainTexture.Apply();

            aspectRatio = (float)map.Width / map.Height;
            // horizWindow is the fraction of the map width that fits in mapSize pixels. mapSize /
            // cellSize is integer division, so mapSize 200, cellSize 8 and a 100-cell width give
            // 25 / 100 = 0.25.
            horizWindow = (mapSize / cellSize) / (float)map.Width;
            // Scaling by the aspect ratio shows the same cell count vertically: with 100 by 50
            // cells, 0.25 * 2 = 0.5, which is 25 of the 50 rows.
            vertWindow = horizWindow * aspectRatio;

            // Flag minimap initialized - we don't use Awake or Start because
            // we have to be sure that the map has been generated
            miniMapLoaded = true;
            // Enemies and neutrals are fetched once here, so every array below matches only the
            // objects returned at load.
            enemyObjects = Utils.Enemies();
            neutralObjects = Utils.Neutrals();
            lastEnemyTimeout = new float[enemyObjects.Length];
            lastEnemyPosition = new Vector3[enemyObjects.Length];
            enemyDiscovery = new bool[enemyObjects.Length];
            // Range checks compare squared distances, which avoids square roots; a distance of 10
            // becomes 100.
            enemyDiscoveryDistSqr = enemyDiscoveryDist * enemyDiscoveryDist;
            neutralDiscovery = new bool[neutralObjects.Length];
            for (int i = 0; i < enemyObjects.Length; i++)
            {
                lastEnemyTimeout[i] = 0;
                enemyDiscovery[i] = false;
                lastEnemyPosition[i] = enemyObjects[i].transform.position;
            }
            for (int i=0; i<neutralObjects.Length; i++)
            {
                neutralDiscovery[i] = false;
            }
        }

        // Do this outside of the above conditional to defer full object
        // initialization
        if (miniMapLoaded)
        {
            if (playerObject != null)
            {
                lastPlayerPosition = playerObject.transform.position;
                UpdateUnits();
                if (!debugMode)
                {
                    UpdateDiscovery();
                }
            }
            else
            {
                // The player is looked up each frame until found. Until then nothing is tracked or
                // discovered, and DrawMap centres on the default zero position.
                playerObject = Utils.Player();
            }
        }
    }

    void OnGUI()
    {
        // OnGUI can run before the texture and arrays exist, so nothing is drawn until loading
        // finishes.
        if (!miniMapLoaded) return;

        // Find the offset of the minimap in window coordinates
        int offset = (backgroundSize - mapSize) / 2 + sBorderSize; // approximate offset from the upper left corner
        // offset centres the mapSize area inside the backgroundSize frame plus the border; for
        // example, backgroundSize 220, mapSize 200 and border 1 give (20 / 2) + 1 = 11 pixels.
        int originX = (int)((transform.position.x - (backgroundSize - offset) * transform.lossyScale.x));  // add in the actual screen space adjust
        int originY = Screen.height - (int)(transform.position.y - offset * transform.lossyScale.y);  // vertical positions are flipped

        DrawMap(originX, originY);
    }

    public void SetFullscreen(bool fs)
    {
        fullscreen = fs;
    }

    private void DrawMap(int originX, int originY)
    {
        // The player position is shifted by one world unit and divided by the map's world size to
        // give a 0..1 map fraction; every blip uses the same formula.
        float playerMapX = (lastPlayerPosition.x + 1) / map.WidthWorld;
        float playerMapY = (lastPlayerPosition.z + 1) / map.HeightWorld;

        if (fullscreen)
        {
            // disable the background image
            GetComponent<Image>().enabled = false;

            // find the scaled dimensions of the image we want to display
            int maxWidth = Screen.width - (fullscreenOffset * 2);
            int maxHeight = Screen.height - (fullscreenOffset * 2);
            int width = mainTexture.width;
            int height = mainTexture.height;

            // start with normal scale
            float scaleFactor = 1;
            // and work down from there
            if (width > maxWidth)
            {
                // The aspect ratio is kept by taking the smaller of the two fits. A 1000 by 500
                // texture with maxWidth 800 and maxHeight 600 gets 0.8 from the width, needs no
                // height cut, and ends up 800 by 400.
                scaleFactor *= (float)maxWidth / width;
            }
            if (height > maxHeight)
            {
                scaleFactor = Mathf.Min(scaleFactor, (float)maxHeight / height);
            }
            width = (int)(scaleFactor * width);
            height = (int)(scaleFactor * height);

            // The scaled image is centred inside the margins; in the example above, originX is
            // fullscreenOffset and originY is 100 + fullscreenOffset.
            originX = ((maxWidth - width) / 2) + fullscreenOffset;
            originY = ((maxHeight - height) / 2) + fullscreenOffset;

            GUI.color = fullscreenTint;
            // A screen-sized tinted quad dims everything behind the map, and GUI.color is reset to
            // white so the map itself is drawn untinted.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(originX, originY, width, height), mainTexture);

            int blipX = 0;
            int blipY = 0;
            for (int i = 0; i < enemyObjects.Length; i++)
            {
                // Enemies are drawn at their last seen position while their countdown is above
                // zero, so an enemy that leaves range stays visible for up to about one second.
                if (lastEnemyTimeout[i] > 0)
                {
                    float eMapX = (lastEnemyPosition[i].x + 1) / map.WidthWorld;
                    float eMapY = (lastEnemyPosition[i].z + 1) / map.HeightWorld;
                    blipX = (int)(width * eMapX);
                    // Texture row zero is at the bottom, but GUI y grows downward, hence 1 -
                    // eMapY.
                    blipY = (int)(height * (1 - eMapY));
                    DrawBlip(originX, originY, blipX, blipY, scaleFactor, EnemyColor(i), true);
                }
            }

            for (int i = 0; i<neutralObjects.Length; i++)
            {
                // Discovered neutrals are drawn at their live position, not a remembered one.
                if (neutralDiscovery[i])
                {
                    float eMapX = (neutralObjects[i].transform.position.x + 1) / map.WidthWorld;
                    float eMapY = (neutralObjects[i].transform.position.z + 1) / map.HeightWorld;
                    blipX = (int)(width * eMapX);
                    blipY = (int)(height * (1 - eMapY));
                    DrawBlip(originX, originY, blipX, blipY, scaleFactor, Utils.UnitColor(UnitType.Neutral), true);
                }
            }

            blipX = (int)(width * playerMapX);
            blipY = (int)(height * (1 - playerMapY));
            DrawBlip(originX, originY, blipX, blipY, scaleFactor, Utils.UnitColor(UnitType.Player), true);
        }
        else
        {
            // enable the background image
            GetComponent<Image>().enabled = true;

            // find the edges of the window
            float windowOriginX = playerMapX - horizWindow * 0.5f;
            // The texture-coordinate window is centred on the player and can extend past 0..1 near
            // map edges; what shows there depends on the texture's wrap mode.
            float windowOriginY = playerMapY - vertWindow * 0.5f;

            // Do NOT change scale in this function
            GUI.DrawTextureWithTexCoords(new Rect(originX, originY,
                                          (int)(mapSize * transform.lossyScale.x),
                                          (int)(mapSize * transform.lossyScale.y)),
                                 mainTexture,
                                 new Rect(windowOriginX, windowOriginY, horizWindow, vertWindow));

            for (int i = 0; i < enemyObjects.Length; i++)
            {
                if (lastEnemyTimeout[i] > 0)
                {
                    // find the position on the map
                    float eMapX = (lastEnemyPosition[i].x + 1) / map.WidthWorld;
                    float eMapY = (lastEnemyPosition[i].z + 1) / map.HeightWorld;
                    // find the offset to the position
                    int relXPos = (int)((eMapX - windowOriginX) * mainTexture.width);
                    // The blip's offset from the window's lower-left corner is turned into texture
                    // pixels, y is flipped against mapSize because GUI y grows downward, and both
                    // values are scaled by lossyScale.
                    int relYPos = mapSize - (int)((eMapY - windowOriginY) * mainTexture.height);
                    DrawBlip(originX, originY, (int)(relXPos * transform.lossyScale.x), (int)(relYPos * transform.lossyScale.y), 1, EnemyColor(i), false);
                }
            }

            for (int i = 0; i < neutralObjects.Length; i++)
            {
                if (neutralDiscovery[i])
                {
                    // find the position on the map
                    float eMapX = (neutralObjects[i].transform.position.x + 1) / map.WidthWorld;
                    float eMapY = (neutralObjects[i].transform.position.z + 1) / map.HeightWorld;
                    // find the offset to the position
                    int relXPos = (int)((eMapX - windowOriginX) * mainTexture.width);
                    int relYPos = mapSize - (int)((eMapY - windowOriginY) * mainTexture.height);
                    DrawBlip(originX, originY, (int)(relXPos * transform.lossyScale.x), (int)(relYPos * transform.lossyScale.y), 1, Utils.UnitColor(UnitType.Neutral), false);
                }
            }

            // The player always sits at the window centre, so its blip needs only centring.
            DrawCenterBlip(originX, originY, Utils.UnitColor(UnitType.Player));
        }
    }

    private void DrawCenterBlip(int originX, int originY, Color c)
    {
        // correct for the size of the blip
        int xAdjust = (int)(mapSize / 2 * transform.lossyScale.x - blip.width / 2);
        // mapSize / 2 is integer division done before scaling, and half the blip size is
        // subtracted so the blip's centre lands on the panel centre.
        int yAdjust = (int)(mapSize / 2 * transform.lossyScale.y - blip.height / 2);
        GUI.color = c;
        GUI.DrawTexture(new Rect(originX + xAdjust, originY + yAdjust, blip.width, blip.height), blip);
        GUI.color = Color.white;
    }

    private void DrawBlip(int originX, int originY, int offsetX, int offsetY, float ratio, Color c, bool fullscreen)
    {
        // In minimap mode, blips whose offset falls outside 0..mapSize are skipped; fullscreen
        // draws every blip.
        if ((!fullscreen) && (offsetX < 0 || offsetX > mapSize || offsetY < 0 || offsetY > mapSize))
        {
            return;
        }

        int blipSize = blip.width;
        // Blips scale with the fullscreen map but are never drawn smaller than 50 pixels; a
        // 64-pixel blip at ratio 0.5 gives 32, which is raised to 50.
        blipSize = (int)(blipSize * ratio);
        if (blipSize < 50)
        {
            blipSize = 50;
        }

        // correct for the size of the blip
        originX += offsetX - blipSize / 2;
        originY += offsetY - blipSize / 2;

        GUI.color = c;
        GUI.DrawTexture(new Rect(originX, originY, blipSize, blipSize), blip);
        GUI.color = Color.white;
    }

    private Color EnemyColor(int i)
    {
        if (!enemyDiscovery[i])
        {
            // An out-of-range enemy fades with its countdown: 0.4 seconds after leaving range the
            // countdown is 0.6, so the unseen tint's alpha is multiplied by 0.6.
            return new Color(enemyUnseenTint.r, enemyUnseenTint.g, enemyUnseenTint.b, enemyUnseenTint.a * Mathf.Min(lastEnemyTimeout[i], 1.0f));
        }
        else
        {
            return Utils.UnitColor(UnitType.Enemy);
        }
    }

    private void UpdateUnits()
    {
        for (int i = 0; i < enemyObjects.Length; i++)
        {
            // Distance is measured in 3D, so a height difference also counts.
            var delta = lastPlayerPosition - enemyObjects[i].transform.position;
            if (delta.sqrMagnitude < enemyDiscoveryDistSqr)
            {
                lastEnemyTimeout[i] = 1.0f;
                enemyDiscovery[i] = true;
                lastEnemyPosition[i] = enemyObjects[i].transform.position;
            }
            else
            {
                // The countdown keeps falling below zero while the enemy is out of sight; only a
                // new sighting resets it to 1.
                lastEnemyTimeout[i] -= Time.deltaTime;
                enemyDiscovery[i] = false;
            }
        }

        for (int i = 0; i < neutralObjects.Length; i++)
        {
            // Discovered neutrals are skipped, so each one is range-tested only until it is found.
            if (!neutralDiscovery[i])
            {
                var delta = lastPlayerPosition - neutralObjects[i].transform.position;
                neutralDiscovery[i] = (delta.sqrMagnitude < enemyDiscoveryDistSqr);
            }
        }
    }

    private void UpdateDiscovery()
    {
        // Update our knowledge of their location
        Coordinate c = MapUtils.WorldToMap(lastPlayerPosition.x, lastPlayerPosition.z);

        // The reveal area is a square of 2 * mapDiscoveryDist + 1 cells, clamped to the grid. A
        // player at cell (2, 5) with distance 3 on a 40-wide map reveals x 0..5 and z 2..8.
        int leftX = c.x - mapDiscoveryDist;
        int rightX = c.x + mapDiscoveryDist;
        int topZ = c.z - mapDiscoveryDist;
        int bottomZ = c.z + mapDiscoveryDist;
        if (leftX < 0) leftX = 0;
        if (topZ < 0) topZ = 0;
        if (rightX >= map.Width) rightX = map.Width - 1;
        if (bottomZ >= map.Height) bottomZ = map.Height - 1;

        for (int x = leftX; x <= rightX; x++)
        {
            for (int z = topZ; z <= bottomZ; z++)
            {
                // check whether we need to discover this location
                if (!mapDiscovery[x, z])
                {
                    // The cell is flagged before it is painted, so each cell is painted only on
                    // its first discovery.
                    mapDiscovery[x, z] = true;
                    
                    // check whether this area has, for whatever reason, been revealed
                    if (map.EnemySpawn.Equals(x, z))
                    {
                        // Reaching the enemy spawn cell stamps the 3x3 spawn image and flags its
                        // neighbours, so later cells in this loop skip them instead of painting
                        // over the stamp.
                        UpdateSpawn(map.EnemySpawn, Utils.UnitColor(UnitType.Enemy));
                    }
                    else
                    {
                        Color tint = Color.clear;
                        Texture2D img = null;
                        int rotation = -1;
                        if (MapUtils.IsWall(mapWalls[x, z]))
                        {
                            tint = discoveredTint;
                            img = mapCells[x, z].MinimapImage;

                            // Wall images are turned by the cell's yaw in quarter steps; for
                            // example, 135 degrees gives index 1 and 300 degrees gives index 3.
                            float yaw = mapCells[x, z].Rotation.eulerAngles.y;
                            if (yaw < 90f)
                            {
                                rotation = 0;
                            }
                            else if (yaw < 180f)
                            {
                                rotation = 1;
                            }
                            else if (yaw < 270f)
                            {
                                rotation = 2;
                            }
                            else
                            {
                                rotation = 3;
                            }
                        }
                        else if (mapWalls[x, z] == CellType.Empty)
                        {
                            tint = floorTint;
                            // Clutter replaces the floor tint only when ShowOnMap is set, using
                            // its own MinimapImage or else the shared clutter texture.
                            if (mapClutter[x, z] != null && mapClutter[x, z].ShowOnMap)
                            {
                                Texture2D cImg = mapClutter[x, z].MinimapImage;
                                img = cImg == null ? clutter : cImg;
                                tint = clutterTint;
                            }
                        }

                        // draw into the backbuffer
                        if (img)
                        {
                            if (rotation >= 0)
                            {
                                FillRegionRotated(img, tint, x, z, rotation);
                            }
                            else
                            {
                                FillRegion(img, tint, x, z);
                            }
                        }
                        else
                        {
                            // This branch handles cells without an image: a wall with no
                            // MinimapImage is filled with discoveredTint, plain floor with
                            // floorTint, and any other cell type with Color.clear.
                            FillRegion(tint, x, z);
                        }
                    }
                }
            }
        }

        // Objectives are repainted on every pass, so a change in their MinimapTint appears on the
        // next one; Apply then uploads all pixel changes made this pass.
        UpdateObjectives();
        mainTexture.Apply();
    }

    private void UpdateSpawn(Coordinate spawnPoint, Color color)
    {
        // A null spawn is ignored. Otherwise the 3x3 cells around it are flagged as discovered,
        // and spawnTexture is stamped at scale 3 starting from cell (x - 1, z - 1).
        if (spawnPoint != null)
        {
            // mark all the text space around the object
            for (int i = spawnPoint.x - 1; i <= spawnPoint.x + 1; ++i)
            {
                for (int j = spawnPoint.z - 1; j <= spawnPoint.z + 1; ++j)
                {
                    mapDiscovery[i, j] = true;
                }
            }

            FillRegion(spawnTexture, color, spawnPoint.x - 1, spawnPoint.z - 1, 3);
        }
    }

    private void UpdateObjectives()
    {
        List<GameObject> objectives = map.Objectives;
        List<Coordinate> locations = map.ObjectiveLocations;
        int i = 0;
        // Objectives and their locations are matched by index i, so both lists must have the same
        // order and length.
        foreach (Coordinate c in locations)
        {
            if (mapDiscovery[c.x, c.z])
            {
                GameObjective objective = objectives[i].GetComponent<GameObjective>();
                Texture2D image = objective.minimapIcon;
                Color tint = objective.MinimapTint();

                if (image)
                {
                    FillRegion(image, tint, c.x, c.z);
                }
                else
                {
                    FillRegion(tint, c.x, c.z);
                }
            }
            i++;
        }
    }

    //fills region of texture buffer with given image
    private void FillRegion(Texture2D texture, Color tint, int x, int z, int scale = 1)
    {
        //offset to map coordinates
        int startX = x * cellSize + sBorderSize;
        // Cell (x, z) starts at pixel x * cellSize + border; with cellSize 8 and border 1, cell
        // (3, 2) covers pixels 25..32 by 17..24. With scale 3 the block spans three cells in each
        // direction and reads the source from its pixel (0, 0).
        int startY = z * cellSize + sBorderSize;
        for (int localX = 0; localX < cellSize * scale; localX++)
        {
            for (int localY = 0; localY < cellSize * scale; localY++)
            {
                Color c = texture.GetPixel(localX, localY);
                // Multiplying by the tint scales all four channels, alpha included, before the
                // pixel is composited over the floor colour.
                c *= tint;
                c = FloorBlend(c);
                mainTexture.SetPixel(localX + startX, localY + startY, c);
            }
        }
    }

    //fills region of texture buffer with given color
    private void FillRegion(Color tint, int x, int z)
    {
        //offset to map coordinates
        int startX = x * cellSize + sBorderSize;
        int startY = z * cellSize + sBorderSize;
        for (int localX = 0; localX < cellSize; localX++)
        {
            for (int localY = 0; localY < cellSize; localY++)
            {
                mainTexture.SetPixel(localX + startX, localY + startY, tint);
            }
        }
    }

    //fills region of texture buffer with given image with rotation
    //rotation is a quarter-turn index from 0 to 3
    private void FillRegionRotated(Texture2D texture, Color tint, int x, int z, int rotation)
    {
        //offset to map coordinates
        int startX = x * cellSize + sBorderSize;
        int startY = z * cellSize + sBorderSize;
        for (int localX = 0; localX < cellSize; localX++)
        {
            for (int localY = 0; localY < cellSize; localY++)
            {
                Color c;
                if (rotation == 0)
                {
                    // The index decides how image pixels map onto the cell: 0 mirrors it left to
                    // right, 1 swaps x and y, 2 mirrors it top to bottom, and 3 swaps and mirrors
                    // both axes.
                    c = texture.GetPixel(cellSize - localX - 1, localY);
                }
                else if (rotation == 1)
                {
                    c = texture.GetPixel(localY, localX);
                }
                else if (rotation == 2)
                {
                    c = texture.GetPixel(localX, cellSize - localY - 1);
                }
                else
                {
                    c = texture.GetPixel(cellSize - localY - 1, cellSize - localX - 1);
                }
                c *= tint;
                c = FloorBlend(c);
                mainTexture.SetPixel(localX + startX, localY + startY, c);
            }
        }
    }

    private Color FloorBlend(Color color)
    {
        // Composites over floorTint by alpha: a pixel with alpha 0.25 keeps 25% of its own colour
        // and takes 75% of the floor colour, and the resulting alpha is blended the same way.
        return color * color.a + floorTint * (1f - color.a);
    }
}
