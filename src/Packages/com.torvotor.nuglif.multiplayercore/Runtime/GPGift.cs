using UnityEngine;
using System.IO;
using System;

namespace Torvotor.Games {
    public class GPGift : MonoBehaviour {
        /// <summary>
        /// Sends a request of the given type to other players
        /// </summary>
        /// <param name="type">Type of the request</param>
        /// <param name="icon">App icon</param>
        /// <param name="data">Data attached to the request</param>
        /// <param name="description">Description for gift in share dialog</param>
        /// <param name="requestLifetime">Period in days in which addresse must accept the request</param>
        public static void sendRequest (RequestType type, Sprite icon, string data, string description, int requestLifetime) {
            AndroidGameCenter.sendRequest((int)type, data, description,requestLifetime, saveIcon(icon));
            
        }

        /// <summary>
        /// Saves icon on diskc for easier access for ANDROID
        /// </summary>
        /// <param name="icon">Icon we want to save</param>
        /// <returns>Icon path</returns>
        private static string saveIcon (Sprite icon) {
            // The file is named after the sprite, so icons sharing a name overwrite each other.
            string iconPath = Application.persistentDataPath +"/"+ icon.name + ".png";
            // EncodeToPNG needs a readable texture. For an atlased sprite it encodes the whole
            // atlas, not just the sprite's rect.
            File.WriteAllBytes(iconPath, icon.texture.EncodeToPNG());

            return iconPath;
        }
    }
}
