/*
 * Enumerations shared across the game code. Several values are also used as plain integers, so
 * their numbers matter: SelectStyle compares MapCreate's map cells against MapType numbers and
 * rebuilds sprite names from MapType names, so renumbering or renaming members changes which cells
 * and sprites match.
 */
namespace Data {

    public enum GameStateType {
        None = 0,
        Gaming = 1,
        GameOver = 2,
    }

    public enum GameDataType {
        None = 0,
        Stage = 1,
        StopAudio = 2,
    }

    public enum PlayerDataType {
        None = 0,
    }

    /// <summary>
    /// The prefabs that ResManager loads, by name.
    /// </summary>
    public enum ElementPrefabType {
        Player = 0,
        Men = 1,
        Block = 2,
        JianCi = 3,
        KaiGuan = 4,
        JiGuan = 5,
        HuangTu = 6,
    }

    public enum ColliderType {
        Player = 0,
    }

    public enum PlayerStateType {
        None = -1,
        Idle = 0,
        Fly = 1,
    }

    public enum PlayerActionType {
        /// <summary>
        /// Invalid and None sit below zero, which leaves the transitions at consecutive indices
        /// starting from 0.
        /// </summary>
        Invalid = -2,
        None = -1,
        IdleToFly = 0,
        FlyToIdle = 1,
        IdleToLeft = 2,
        IdleToRight = 3,
        FlyToLeft = 4,
        FlyToRight = 5,
    }

    public enum MapType {
        None = 0,
        /// <summary>
        /// Names double as sprite names, and the _01 to _04 suffix is the style number that
        /// SelectStyle substitutes; for example, hongtu_002_01 becomes hongtu_002_02 for the second
        /// style.
        /// </summary>
        background1_01 = 1,
        hongtu_002_01 = 2,
        hongtu_001_01 = 3,
        huangtu_001 = 4,
        yuanqiu_001 = 5,
        kaiguan_001 = 6,
        jiguanzhuan_002 = 7,
        jiguanzhuan_001 = 8,
        jianci_001 = 9,
        men_001 = 10,
        role_01 = 11,
        role = 12,
        background2_01 = 13,
        background3 = 14,
        role_02 = 15,
        background1_02 = 16,
        background2_02 = 17,
        hongtu_001_02 = 18,
        hongtu_002_02 = 19,
        background1_03 = 20,
        background2_03 = 21,
        hongtu_001_03 = 22,
        hongtu_002_03 = 23,
        background1_04 = 24,
        background2_04 = 25,
        hongtu_001_04 = 26,
        hongtu_002_04 = 27,
		/// <summary>
		/// Total is one past the last real member, which is 27.
		/// </summary>
		Total = 28,
    }
}
