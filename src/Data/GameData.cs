/*
 * Holds game-wide static settings: a 16 by 16 grid whose cells are 2.1 units apart, starting at
 * (-15, 15). It also keeps the stage and audio flags, both persisted in PlayerPrefs.
 */
using UnityEngine;
using Data;

namespace Data
{
    public class GameData
    {
        private static int stage = 1;
        public static string Version = PlayerPrefs.GetString("Version", "1.0.0");
        /// <summary>
        /// Each get re-reads PlayerPrefs with a default of 1, and each set writes straight through,
        /// so the backing field only mirrors the last value. CurStage is a separate value that is
        /// not saved.
        /// </summary>
        public static int Stage
        {
            get
            {
                stage = PlayerPrefs.GetInt("Stage", 1);
                return stage;
            }

            set
            {
                stage = value;
                PlayerPrefs.SetInt("Stage", stage);
            }
        }
        public static int ArrayX = 16;
        public static int ArrayY = 16;

        public static float OffsetX = 2.1F;
        public static float OffsetY = 2.1F;
        public static float StartX = -15.0F;
        public static float StartY = 15F;

        public static int CurStage;

        private static bool stopAudio;
        public static bool StopAudio
        {
            get
            {
                stopAudio = PlayerPrefsX.GetBool("StopAudio", false);
                return stopAudio;
            }

            set
            {
                stopAudio = value;
                PlayerPrefsX.SetBool("StopAudio", stopAudio);
            }
        }
    }
    public class PlayerData
    {

    }
}
