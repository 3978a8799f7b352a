/*
 * Re-skins the map objects that already exist when a style dropdown changes, walking every cell of
 * MapCreate's map and mapObj grids. Cells holding background3 keep their sprite. The two hongtu
 * values get the same sprite name with the new style digit, and every other cell gets a randomly
 * chosen background1 or background2 sprite for that style.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectStyle : MonoBehaviour {

    Dropdown dd;

    /// <summary>
    /// Because lastIndex starts at -1, the first selection is always applied, even index 0.
    /// </summary>
    public int lastIndex = -1;

    // Use this for initialization
    void Start() {

        dd = GetComponent<Dropdown>();

        dd.onValueChanged.AddListener(OnValueChange);
    }

    public void OnValueChange(int index) {
        if (lastIndex != index) {

            // The map is indexed [row, column], with rows running over ArrayY and columns over
            // ArrayX.
            for(int i = 0; i < Data.GameData.ArrayY; i++) {
                for (int j = 0; j < Data.GameData.ArrayX; j++) {

                    if (SingletonMono<MapCreate>.instance.map[i, j] == (int)Data.MapType.background3)
                        continue;
                    // hongtu
                    else if (SingletonMono<MapCreate>.instance.map[i, j] == 2 || SingletonMono<MapCreate>.instance.map[i, j] == 3) {
                        string bgName = ((Data.MapType)SingletonMono<MapCreate>.instance.map[i, j]).ToString();
                        // Index 1 turns hongtu_002_01 into hongtu_002_02 by dropping the last
                        // character and appending index+1. The map value itself stays the same, so
                        // later changes still start from the _01 name.
                        bgName = bgName.Substring(0, bgName.Length-1) + (index+1).ToString();
                        SingletonMono<MapCreate>.instance.mapObj[i, j].GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite( bgName );
                    }
                    // background
                    else {
                        // Range(0,100) returns 0 to 99, so the even and odd results each have 50
                        // values and the two backgrounds are equally likely.
                        if(Random.Range(0,100) % 2 == 0) {
                            SingletonMono<MapCreate>.instance.mapObj[i, j].GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite("background1_0" + (index + 1).ToString() );
                        }else {
                            SingletonMono<MapCreate>.instance.mapObj[i, j].GetComponent<SpriteRenderer>().sprite = SingletonBase<ResManager>.Instance.GetSprite("background2_0" + (index + 1).ToString());
                        }
                        
                    }
                }
            }
            lastIndex = index;
        }
    }
}
