/*
 * Builds the current stage's grid when the scene starts. It loads a tab-separated text map chosen
 * by the stage number and parses each cell into an integer code, where a leading letter tags a
 * cell. It places a tile per cell, spawns any prefab the code calls for, and rewrites some codes
 * to the values that later reads of the grid expect. Tags are gathered into private dictionaries
 * while parsing, matched back to the spawned components by grid position, joined into targetKaiJi,
 * and then dropped. The grid, blocks and lookups are reached through the singleton instance, as
 * OnValueChange does.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapCreate : SingletonMono<MapCreate> {
    public GameObject maps;
    /// <summary>
    /// Integer cell codes indexed [row, column]. Awake rewrites some of them after spawning: 10 and
    /// 9 become 1, 15 becomes 5, 8 becomes 7, 14 becomes 2, and 6 and 7 become 1.
    /// </summary>
    public int[,] map = null;
    /// <summary>
    /// Tile object per cell, indexed the same way as map; OnValueChange swaps their sprites.
    /// </summary>
    public GameObject[,] mapObj = null;
    /// <summary>
    /// Each KaiGuan mapped to the list of JiGuan that share its letter tag in the map file.
    /// </summary>
    public Dictionary<KaiGuan, List<JiGuan>> targetKaiJi = null;
    public List<BlockMove> blocks = null;
    public List<HuangTu> huangTus = null;
    public SpriteRenderer background = null;
    /// <summary>
    /// These four tag dictionaries are filled and read only inside Awake, which sets them to null
    /// when it ends.
    /// </summary>
    private Dictionary<char,Vector2> kaiguanPos = null;
    private Dictionary<char,List<Vector2>> jiguanPos = null;
    private Dictionary<char,KaiGuan> kaiguan = null;
    private Dictionary<char,List<JiGuan>> jiguan = null;
    /// <summary>
    /// Camera position per stage, indexed by CurStage - 1, so stage 1 uses the first entry; there
    /// are 25 entries.
    /// </summary>
    private Vector3[] camPos = new Vector3[] {  new Vector3(0.65f,-1.5f,-10f),
                                                new Vector3(1.75f,0.3f,-10f),
                                                new Vector3(0f,-0.7f,-10f),
                                                new Vector3(-0.5f,-1.5f,-10f),
                                                new Vector3(-0.5f,-1.5f,-10f),
                                                new Vector3(0f,-0.7f,-10f),
                                                new Vector3(-0.3f,0f,-10f),
                                                new Vector3(0f,0f,-10f),
                                                new Vector3(1.75f,0f,-10f),
                                                new Vector3(-0.75f,0f,-10f),
                                                new Vector3(-0.25f,-0.3f,-10f),

                                                new Vector3(1f,0f,-10f),
                                                new Vector3(0.75f,0f,-10f),
                                                new Vector3(0.75f,-1f,-10f),
                                                new Vector3(-1f,0.25f,-10f),
                                                new Vector3(1.75f,0f,-10f),
                                                new Vector3(0.75f,0f,-10f),
                                                new Vector3(-0.25f,0f,-10f),
                                                new Vector3(1.75f,-1f,-10f),
                                                new Vector3(-1.5f,0.5f,-10f),
                                                new Vector3(1.75f,-1f,-10f),
                                                new Vector3(0f,-1f,-10f),
                                                new Vector3(-0.25f,0f,-10f),
                                                new Vector3(-2.4f,0f,-10f),
                                                new Vector3(-2f,0.25f,-10f)
                                            };
    /// <summary>
    /// Field of view per stage, indexed the same way as camPos, with 25 entries.
    /// </summary>
    private float[] camFieldView = new float[] {105f,120f,105f,115f,115f,95f,120f,110f,110f,100f,
                                                110f,90f,125f,125f,100f,110f,125f,80f,120f,105f,
                                                120f,100f,120f,120f,90f};
    // Use this for initialization
    void Awake() {
        // The instance is set first because later steps of Awake, including OnValueChange, go
        // through MapCreate.instance.
        m_Instance = this;
        Name = "MapCreate";
        Camera.main.GetComponent<AudioSource>().volume = 0.6f;
        //读取
        map = new int[GameData.ArrayY, GameData.ArrayX];
		mapObj = new GameObject[GameData.ArrayY,GameData.ArrayX];
		targetKaiJi = new Dictionary<KaiGuan, List<JiGuan>>();
		kaiguanPos = new Dictionary<char, Vector2>();
		kaiguan = new Dictionary<char, KaiGuan>();
		jiguanPos = new Dictionary<char, List<Vector2>>();
		jiguan = new Dictionary<char, List<JiGuan>>();
		blocks = new List<BlockMove>();
		huangTus = new List<HuangTu>();
        // Stage numbers start at 1, so stage 3 reads camPos[2] and a field of view of 105.
        Camera.main.transform.position = camPos[GameData.CurStage - 1];
        Camera.main.fieldOfView = camFieldView[GameData.CurStage - 1];
        // D2 pads the stage to two digits, so stage 3 loads the text asset Map/map03.
        var text = Resources.Load<TextAsset>("Map/map" + GameData.CurStage.ToString("D2")).text;
        // Splitting on both CR and LF leaves an empty entry inside every CRLF pair, which the loop
        // skips along with blank lines.
        string[] lines = text.Split(new char[] { '\n', '\r' });
        string[] rows = new string[GameData.ArrayY];
        int curLine = 0;
        for (int i = 0; i < lines.Length; ++i) {
            if (lines[i] == string.Empty) continue;
            lines[i].Trim();
            // Non-empty lines fill rows in order; rows has ArrayY slots, one per grid row.
            rows[curLine++] = lines[i];
        }

        for (int i = 0; i < rows.Length; ++i) {
            // Cells are tab-separated, and cell j of row i becomes map[i, j].
            string[] cells = rows[i].Split('\t');
            for (int j = 0; j < cells.Length; ++j) {
                cells[j].Trim();
                // A leading letter is a tag and the rest of the cell is the code, so "A6" gives
                // code 6 with tag 'A'. For codes 6 and 15 the tag gets one position. For codes 7
                // and 8 the position is appended to the tag's list, so one tag can mark many
                // cells.
                if (char.IsLetter(cells[j][0])) {
                    map[i, j] = int.Parse(cells[j].Substring(1, cells[j].Length - 1));
                    if (map[i, j] == 6 || map[i, j] == 15) {
                        // Dictionary.Add throws on a repeated key, so each tag may mark only one
                        // cell with code 6 or 15.
                        kaiguanPos.Add(cells[j][0], new Vector2(i, j));
                    } else if (map[i, j] == 7 || map[i, j] == 8) {
                        if (!jiguanPos.ContainsKey(cells[j][0])) {
                            var l = new List<Vector2>();
                            l.Add(new Vector2(i, j));
                            jiguanPos.Add(cells[j][0], l);
                        } else {
                            jiguanPos[cells[j][0]].Add(new Vector2(i, j));
                        }
                    }
                } else {
                    // Untagged cells are plain integers.
                    map[i, j] = int.Parse(cells[j]);
                }
            }
        }

        for (int i = 0; i < GameData.ArrayY; ++i) {
            for (int j = 0; j < GameData.ArrayX; ++j) {
                // Column j moves right by OffsetX from StartX and row i moves down by OffsetY from
                // StartY, so row 0 is the top row.
                float posX = GameData.StartX + j * GameData.OffsetX;
                float posY = GameData.StartY - i * GameData.OffsetY;
                var obj = (GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("Map"), new Vector3(posX, posY, 0), Quaternion.identity);
                mapObj[i, j] = obj;
                obj.transform.parent = maps.transform;
                var r = obj.GetComponent<SpriteRenderer>();
                // Tiles draw at sorting order -1, so they stay beneath sprites at order 0 or
                // above.
                r.sortingOrder = -1;
                // Code 14 is stored and drawn as 2.
                if (map[i, j] == 14) {
                    map[i, j] = 2;
                }

                // Codes 2 and 3 use the MapType sprite of that value. Every other cell gets one of
                // two floor sprites at random and may spawn a prefab.
                if (map[i, j] == 2 || map[i, j] == 3) {
                    r.sprite = SingletonBase<ResManager>.Instance.GetSprite((MapType)map[i, j]);
                } else {
                    if (Random.Range(0, 100) % 2 == 0) {
                        r.sprite = SingletonBase<ResManager>.Instance.GetSprite(MapType.background1_01);
                    } else {
                        r.sprite = SingletonBase<ResManager>.Instance.GetSprite(MapType.background2_01);
                    }
                    if (map[i, j] == 11) {
                        // Code 11 spawns the player, which is told its cell. The code stays 11 in
                        // the grid.
                        var player = (GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("Player"), obj.transform.position, Quaternion.identity);
                        var p = player.GetComponentInChildren<PlayerMove>();
                        p.SetXY(i, j);
                    } else if (map[i, j] == 10) {
                        Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("Men"), obj.transform.position, Quaternion.identity);
                        // Men and JianCi cells become 1 once their prefab exists, so the grid no
                        // longer holds their codes.
                        map[i, j] = 1;
                    } else if (map[i, j] == 5) {
                        var block = ((GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("Block"), obj.transform.position, Quaternion.identity)).GetComponent<BlockMove>();
                        block.SetPos(i, j);
                        blocks.Add(block);
                    } else if (map[i, j] == 9) {
                        Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("JianCi"), obj.transform.position, Quaternion.identity);
                        map[i, j] = 1;
                    } else if (map[i, j] == 6 || map[i, j] == 15) {
                        var kaiGuan = ((GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("KaiGuan"), obj.transform.position, Quaternion.identity)).GetComponent<KaiGuan>();
                        // The tag is found by scanning kaiguanPos for this cell's position.
                        foreach (var kv in kaiguanPos) {
                            if (kv.Value.x == i && kv.Value.y == j) {
                                kaiguan.Add(kv.Key, kaiGuan);
                                break;
                            }
                        }

                        // Code 15 spawns a KaiGuan with a Block on the same cell and leaves code
                        // 5, the same as a plain Block cell. Code 6 leaves 1.
                        if (map[i, j] == 15) {
                            var block = ((GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("Block"), obj.transform.position, Quaternion.identity)).GetComponent<BlockMove>();
                            block.SetPos(i, j);
                            blocks.Add(block);
                            map[i, j] = 5;
                        } else {
                            map[i, j] = 1;
                        }
                    } else if (map[i, j] == 7 || map[i, j] == 8) {
                        var jiGuan = ((GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("JiGuan"), obj.transform.position, Quaternion.identity)).GetComponent<JiGuan>();
                        jiGuan.SetXY(i, j);
                        // Every tag whose position list holds this cell gets this JiGuan, so each
                        // list ends up in the order its cells were visited, row by row.
                        foreach (var kv in jiguanPos) {
                            for (int k = 0; k < kv.Value.Count; ++k) {
                                if (kv.Value[k].x == i && kv.Value[k].y == j) {
                                    if (!jiguan.ContainsKey(kv.Key)) {
                                        var l = new List<JiGuan>();
                                        l.Add(jiGuan);
                                        jiguan.Add(kv.Key, l);
                                    } else {
                                        jiguan[kv.Key].Add(jiGuan);
                                    }
                                }
                            }
                        }
                        // Code 8 gets the jiguanzhuan_001 sprite and stays in the grid as 7. Code
                        // 7 becomes 1.
                        if (map[i, j] == 8) {
                            jiGuan.GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite(MapType.jiguanzhuan_001);
                            MapCreate.instance.map[i, j] = 7;
                        } else {
                            map[i, j] = 1;
                        }
                    } else if (map[i, j] == 4) {
                        // Code 4 spawns a HuangTu at its cell, and the code stays 4.
                        var huangTu = ((GameObject)Instantiate(SingletonBase<ResManager>.Instance.GetPrefabs("HuangTu"), obj.transform.position, Quaternion.identity)).GetComponent<HuangTu>();
                        huangTu.SetPos(i, j);
                    }
                }
            }
        }

        // Each KaiGuan is joined to its tag's JiGuan list. jiguan[kv.Key] throws
        // KeyNotFoundException when a tag marks a KaiGuan but no JiGuan.
        foreach (var kv in kaiguan) {
            if (!targetKaiJi.ContainsKey(kv.Value)) {
                targetKaiJi.Add(kv.Value, jiguan[kv.Key]);
            }
        }

        // The name keeps all but its last character and appends the stage group. Stage 7 is in
        // group 2, which gives hongtu_002_02 and calls OnValueChange(1).
        string backname = MapType.hongtu_002_01.ToString();
        // Stages 1–5, 6–10, 11–15 and 16–20 use groups 1 to 4, with theme index 0 to 3.
        if (GameData.CurStage <= 5) {
            OnValueChange(0);
            backname = backname.Substring(0, backname.Length - 1) + 1;
        } else if (GameData.CurStage <= 10) {
            OnValueChange(1);
            backname = backname.Substring(0, backname.Length - 1) + 2;
        } else if (GameData.CurStage <= 15) {
            OnValueChange(2);
            backname = backname.Substring(0, backname.Length - 1) + 3;
        } else if(GameData.CurStage <= 20) {
            OnValueChange(3);
            backname = backname.Substring(0, backname.Length - 1) + 4;
        }
        background.sprite = SingletonBase<ResManager>.Instance.GetSprite(backname);

        //释放缓存
        kaiguan = null;
        jiguan = null;
        kaiguanPos = null;
        jiguanPos = null;
    }

    /// <summary>
    /// Reskins every tile for theme index 0 to 3. Codes 2 and 3 use their MapType name with the
    /// last character replaced by index + 1, so index 2 turns a name ending in 1 into one ending in
    /// 3. Other cells draw background1_0N or background2_0N at random, with N = index + 1, and roll
    /// again instead of keeping the choice from Awake. Cells whose code equals MapType.background3
    /// keep their sprite.
    /// </summary>
    public void OnValueChange(int index) {
        for (int i = 0; i < GameData.ArrayY; ++i) {
            for (int j = 0; j < GameData.ArrayX; ++j) {
                if (MapCreate.instance.map[i, j] == (int)MapType.background3) continue;
                if (MapCreate.instance.map[i, j] == 2 || MapCreate.instance.map[i, j] == 3) {
                    string bgName = ((MapType)MapCreate.instance.map[i, j]).ToString();
                    bgName = bgName.Substring(0, bgName.Length - 1) + (index + 1);
                    MapCreate.instance.mapObj[i, j].GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite(bgName);
                } else {
                    if (Random.Range(0, 100) % 2 == 0) {
                        MapCreate.instance.mapObj[i, j].GetComponent<SpriteRenderer>().sprite
                            = SingletonBase<ResManager>.Instance.GetSprite("background1_0" + (index + 1));
                    } else {
                        MapCreate.instance.mapObj[i, j].GetComponent<SpriteRenderer>().sprite
                            = SingletonBase<ResManager>.Instance.GetSprite("background2_0" + (index + 1));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear scan of huangTus using CheckPos; it returns the first match, or null when none
    /// matches or the list is empty.
    /// </summary>
    public HuangTu FindHuangTu(int x, int y) {
        foreach (var huangTu in huangTus) {
            if (huangTu.CheckPos(x, y))
                return huangTu;
        }
        return null;
    }

    /// <summary>
    /// When a HuangTu is found, plays the destroy sound on the main camera's AudioSource and
    /// destroys its GameObject; otherwise nothing happens.
    /// </summary>
    public void DestroyHuangTu(int x, int y) {
        var huangTu = FindHuangTu(x, y);
        if (huangTu != null) {
            Camera.main.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audios/destroyhuangtu"));
            Destroy(huangTu.gameObject);
        }
    }

    /// <summary>
    /// Linear scan comparing x and y with each block's Pos; it returns the first match, or null.
    /// </summary>
    public BlockMove GetBlock(int x, int y) {
        for (int i = 0; i < blocks.Count; ++i) {
            if (blocks[i].Pos.x == x && blocks[i].Pos.y == y) {
                return blocks[i];
            }
        }
        return null;
    }
}
