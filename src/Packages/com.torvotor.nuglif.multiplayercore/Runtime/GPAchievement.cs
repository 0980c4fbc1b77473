/*
 * Holds one achievement's metadata and progress, and connects it to native game-center calls.
 * DecodeAchievements turns a JSON array into a dictionary keyed by id. AddImage later attaches a
 * texture loaded from disk to an entry of GamePlatform.Instance.Achievements and raises that
 * entry's OnImageReady callback. Progress goes out in one of three ways: through SaveAchievements
 * as a JSON array of id, steps and type-name triples, through the instance SaveAchievment as an
 * increment or unlock call, or through the float-progress SaveAchievment to the iOS bridge.
 */
using System.Collections.Generic;
using SimpleJSON;
using MiniJSONGP;
using System.IO;
using UnityEngine;
using System;


namespace Torvotor.Games
{
    public class GPAchievement {
        /// <summary>
        /// UNKNOWN is set only by the parameterless constructor; DecodeAchievements always picks
        /// one of the other two.
        /// </summary>
        public enum Achievement_type { TYPE_STANDARD, TYPE_INCREMENTAL, UNKNOWN };
        public enum Achievement_state { STATE_HIDDEN, STATE_REVEALED, STATE_UNLOCKED };

        private string description = string.Empty;

        private Action<GPAchievement> onImageReady;
        private bool showsCompletionBanner = true;
        private bool completed;
        private int totalSteps;
        private int currentSteps;
        /// <summary>
        /// Written only by the PercentComplete setter; the getter computes its result from steps
        /// and state instead.
        /// </summary>
        private float percentComplete;
        private string id;
        private string name;
        private string imageURL;
        

        public Achievement_type type;
        /// <summary>
        /// The parameterless constructor leaves this alone, so it starts as STATE_HIDDEN, the
        /// enum's first member, until DecodeAchievements or the setter changes it.
        /// </summary>
        private Achievement_state state;
        private Texture2D image;

        public GPAchievement () {
            totalSteps = 0;
            currentSteps = 0;
            percentComplete = 0;
            id = null;
            name = null;
            imageURL = null;
            description = string.Empty;

            image = null;
            type = Achievement_type.UNKNOWN;
            
        }

        public GPAchievement (string id, string name, Achievement_type type, string description, Achievement_state state, int currentSteps, int totalSteps, string imageUrl) {
            this.id = id;
            this.name = name;
            this.type = type;
            this.description = description;
            this.state = state;
            this.currentSteps = currentSteps;
            this.totalSteps = totalSteps;
            this.imageURL = imageUrl;
        }

        public Action<GPAchievement> OnImageReady {
            get {
                // Reading an unset callback logs a warning and yields null, so callers such as
                // AddImage must null-check before invoking it.
                if (onImageReady != null)
                    return onImageReady;
                else Debug.LogWarning("GPAchievment: OnImageReady Action is null");
                return null;
            }

            set {
                onImageReady = (value);
            }
        }

        public string Id {
            get {
                return id;
            }

            set {
                id = value;
            }
        }

        public float PercentComplete {
            get {
                // Incremental achievements report currentSteps over totalSteps as a percentage,
                // e.g. 3 of 10 steps gives 30; with totalSteps 0 the float division yields NaN or
                // Infinity rather than throwing. Other types report 100 only when unlocked, and 0
                // otherwise.
                if (type == Achievement_type.TYPE_INCREMENTAL)
                    return (float)currentSteps / (float)totalSteps * 100.0f;
                else if (state == Achievement_state.STATE_UNLOCKED)
                    return 100f;

                return 0f;
            }

            set {
                percentComplete = value;
            }
        }

        public bool Completed {
            get {
                return completed;
            }

            set {
                completed = value;
            }
        }

        public string Description {
            get {
                return description;
            }

            set {
                description = value;
            }
        }

        public string Name {
            get {
                return name;
            }

            set {
                name = value;
            }
        }

        public string Type {
            get {
                // Returns the enum name, e.g. "TYPE_INCREMENTAL", which SaveAchievements sends as
                // the third element of each triple.
                return type.ToString();
            }
        }

        public Achievement_state State {
            get {
                return state;
            }

            set {
                state = value;
            }
        }

        public int TotalSteps {
            get {
                return totalSteps;
            }

            set {
                totalSteps = value;
            }
        }

        public int CurrentSteps {
            get {
                return currentSteps;
            }

            set {
                currentSteps = value;
            }
        }

        public string ImageURL {
            get {
                return imageURL;
            }

            set {
                imageURL = value;
            }
        }

        public Texture2D Image {
            get {
                return image;
            }

            set {
                image = value;
            }
        }


        public static void ShowDefaultAchievementController()
		{
			AndroidGameCenter.ShowDeafultAchievementController ();

		}

        /// <summary>
        /// Expects a JSON array of objects; each element becomes one achievement keyed by its id,
        /// so a repeated id makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, GPAchievement> DecodeAchievements (string json) {
            Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();

            JSONNode _achievements = JSON.Parse(json);

            for (int i = 0; i < _achievements.Count; i++) {

                GPAchievement singleAchievement = new GPAchievement();
                singleAchievement.id = (string)_achievements[i]["id"];
                singleAchievement.name = (string)_achievements[i]["name"];
                singleAchievement.description = (string)_achievements[i]["description"];
                singleAchievement.imageURL = (string)_achievements[i]["unclockedImageUrl"];

                string _state = (string)_achievements[i]["state"];

                // The numeric codes run opposite to the enum order: "0" means unlocked and "2"
                // means hidden. Any other value leaves the default STATE_HIDDEN.
                if (_state.Equals("0")) 
                    singleAchievement.state = Achievement_state.STATE_UNLOCKED;
                else if (_state.Equals("1"))
                    singleAchievement.state = Achievement_state.STATE_REVEALED;
                else if(_state.Equals("2"))
                    singleAchievement.state = Achievement_state.STATE_HIDDEN;

                singleAchievement.name = (string)_achievements[i]["name"];
                string type = (string)_achievements[i]["type"];
                // Only type "1" is incremental and reads step counts. A failed TryParse writes 0
                // to its field, and because of the && the second parse is skipped when the first
                // one fails.
                if (type == "1") {
                    singleAchievement.type = Achievement_type.TYPE_INCREMENTAL;
                    if (int.TryParse((string)_achievements[i]["totalSteps"], out singleAchievement.totalSteps) && int.TryParse((string)_achievements[i]["currentSteps"], out singleAchievement.currentSteps))
                        Debug.Log("Parse OK");
                    else
                        Debug.Log("Cannot parse");
                }
                else {
                    singleAchievement.type = Achievement_type.TYPE_STANDARD;
                    // Standard achievements carry -1 steps as a marker, which SaveAchievements
                    // will send as "-1".
                    singleAchievement.totalSteps = -1;
                    singleAchievement.currentSteps = -1;
                }

                achievements.Add(singleAchievement.id, singleAchievement);
            }
            return achievements;
        }

        /// <summary>
        /// Loads the image bytes at imagePath into a new texture, where LoadImage replaces the
        /// 200x200 size with the image's own, then hands it to the matching cached achievement. An
        /// unknown id drops the texture without any notice.
        /// </summary>
        public static void AddImage (string imagePath, string achievmentId) {

            Texture2D texture = new Texture2D(200, 200);
            byte[] fileData;
            fileData = System.IO.File.ReadAllBytes(imagePath);
            texture.LoadImage(fileData);

            if (GamePlatform.Instance.Achievements.ContainsKey(achievmentId)) {
                GPAchievement a = GamePlatform.Instance.Achievements[achievmentId];
                a.Image = texture;
                // Reading through the property logs a warning when no callback is set; the null
                // check then skips the call.
                Action<GPAchievement> imageReady = a.OnImageReady;
                if (imageReady != null)
                    imageReady(a);
            }



        }

        /// <summary>
        /// Each achievement becomes a list of id, current steps and type name, e.g.
        /// [["a1","3","TYPE_INCREMENTAL"]]. The whole set is serialized once and passed in a single
        /// native call with true as the second argument.
        /// </summary>
        public static void SaveAchievements (List<GPAchievement> achievements) {

            List<List<string>> _achievements = new List<List<string>>();
            foreach (GPAchievement ach in achievements) {
                List<string> _ach = new List<string>();
                _ach.Add(ach.id);
                _ach.Add(ach.CurrentSteps.ToString());
                _ach.Add(ach.Type);
                _achievements.Add(_ach);
            }

            string json = Json.Serialize(_achievements);
            AndroidGameCenter.SaveAchievements(json,true);


        }

        public static void SaveAchievement (string id, int currentStep) {
            // Passes currentStep straight through as the increment argument, with no connection
            // check, unlike the instance SaveAchievment.
            AndroidGameCenter.incrementAchievement(id, currentStep);
        }

        public static void SaveAchievment (string idenifier, float progress) {
            // Unlike its neighbours, this overload goes to the iOS bridge and carries progress as
            // a float.
            IOSGameCenter.SendAchievement(idenifier, progress);
        }

        public void SaveAchievment () {
            
            // Does nothing while the player is disconnected or when type is UNKNOWN. Standard
            // achievements are unlocked outright, and incremental ones send CurrentSteps.
            if (GamePlatform.Instance.IsPlayerConnected) {
                if (type == Achievement_type.TYPE_INCREMENTAL)
                    AndroidGameCenter.incrementAchievement(this.Id, this.CurrentSteps);
                else if (type == Achievement_type.TYPE_STANDARD)
                    AndroidGameCenter.unlockAchievement(this.Id);
            }
        }

        public static void ResetAchievments () {
            IOSGameCenter.ResetAchievements();
        }

		public static void SaveAchievement(GPAchievement achievement)
		{
			// Wraps one achievement in a list so it travels the same JSON path as a batch.
			List<GPAchievement> achievements = new List<GPAchievement> ();

			achievements.Add (achievement);
			SaveAchievements (achievements);

		}
    }
}
