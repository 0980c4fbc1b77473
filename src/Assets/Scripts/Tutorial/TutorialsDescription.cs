/*
 * Holds a fixed catalogue of tutorial entries, each a mutable name and description pair. The
 * constructor creates the list and fills it with eight entries that alternate between two
 * hard-coded name and description strings, so later entries repeat earlier text. Field
 * initializers run before the constructor body, which is why the strings are already set when the
 * list is filled. Tutorials hands out the list itself, so callers that add or remove entries
 * change the one stored here.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0626, 114, 108

public class TutorialsDescription
{
    /// <summary>
    /// Plain holder read by rows through Name and Description; both setters write straight to the
    /// backing fields with no checks, so null is accepted.
    /// </summary>
    public class Tutorial
    {
        string name;
        string description;

        /// <summary>
        /// Stores the arguments as given, with no copy or validation.
        /// </summary>
        public Tutorial(string name, string description)
        {
            this.name = name;
            this.description = description;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }


    }

    #region constructors

    /// <summary>
    /// Each new instance builds its own list, so separate TutorialsDescription objects never share
    /// entries.
    /// </summary>
    public TutorialsDescription()
    {
        tutorials = new List<Tutorial>();
        fillTutorials();
    }



    #endregion

    #region proprietes

    /// <summary>
    /// Returns the live list, not a copy; the private setter is the only other way to replace it,
    /// and nothing in this class calls it.
    /// </summary>
    public List<Tutorial> Tutorials
    {
        get { return tutorials; }
        private set { tutorials = value; }
    }

    #endregion

    #region private methods
    private List<Tutorial> tutorials;

    /// <summary>
    /// Title and text for the entries at even indices 0, 2, 4 and 6.
    /// </summary>
    string TutorialName_1 = "Przycisk wstecz";
    string TutorialDescription_1 = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nam pharetra sapien enim, ac " +
                                   " posuere dolor pretium at. Donec pretium, risus vel dapibus pretium, sapien lorem elementum dui, sit amet vestibulum " +
                                   " purus risus a lacus. Curabitur a placerat enim. Sed pulvinar mollis ex, sed fringilla dui volutpat vel. Duis efficitur, " +
                                   " erat ac euismod Donec blandit tempor mi eget semper. Nunc augue ipsum, finibus eget arcu viverra, tempor pretium risus. " +
                                   " Cras euismod justo vitae varius iaculis. Nunc mollis elit et risus efficitur pellentesque. Nunc egestas augue tellus, sit " +
                                   " amet vulputate dui dapibus a. Cras sollicitudin quam sed blandit ultricies. Donec in leo nec orci ultrices aliquet et sed lacus. ";



    /// <summary>
    /// Title and text for the odd indices 1, 3, 5 and 7; the description is one long string built
    /// from concatenated literals.
    /// </summary>
    string TutorialName_2 = "Przycisk menu";
    string TutorialDescription_2 = "um, risus vel dapibus pretium, sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. Curabum, risus vel dapibus pretium, " +
                                   "sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. Curabum, risus vel dapibus pretium, sapien lorem elementum dui, " +
                                   "sit amet vestibulum purus risus a lacus. Curabum, risus vel dapibus pretium, sapien lorem elementum dui, sit amet vestibulum purus " +
                                   "risus a lacus. Curabum,  risus vel dapibus pretium, sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. Curabum, " +
                                   "risus vel da, risus vel  dapibus pretium, sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. Curabum, risus vel " +
                                   "dapibus pretium, sapien lorem  elementum dui, sit amet vestibulum purus risus a lacus. Curabum, risus vel dapibus pretium, sapien " +
                                   "lorem elementum dui, sit amet vestibulum  purus risus a lacus. Curabum, risus vel dapibus pretium, sapien lorem elementum dui, sit " +
                                   "amet vestibulum purus risus a lacus. Curabum, risus  vel dapibus pretium, sapien lorem elementum dui, sit amet vestibulum purus risus " +
                                   "a lacus. Curabum, risus vel da, risus vel dapibus pretium,  sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. " +
                                   "Curabum, risus vel dapibus pretium, sapien lorem elementum dui, sit amet  vestibulum purus risus a lacus. Curabum, risus vel dapibus " +
                                   "pretium, sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. Curabum,  risus vel dapibus pretium, sapien lorem " +
                                   "elementum dui, sit amet vestibulum purus risus a lacus. Curabum, risus vel dapibus pretium, sapien lorem  elementum dui, sit amet " +
                                   "vestibulum purus risus a lacus. Curabum, risus vel da, risus vel dapibus pretium, sapien lorem elementum dui, sit amet  vestibulum " +
                                   "purus risus a lacus. Curabum, risus vel dapibus pretium, sapien lorem elementum dui, sit amet vestibulum purus risus a lacus. Curabum, ";
                                 
                                   

    /// <summary>
    /// Adds eight entries in pair order 1, 2, 1, 2 and so on, so index i uses pair 1 when i is even
    /// and pair 2 when it is odd; for example, index 5 gets TutorialName_2. Each call constructs a
    /// new Tutorial, so equal-looking entries are separate objects and editing one leaves the
    /// others unchanged.
    /// </summary>
    private void fillTutorials()
    {
        tutorials.Add(new Tutorial(TutorialName_1,TutorialDescription_1));
        tutorials.Add(new Tutorial(TutorialName_2, TutorialDescription_2));
        tutorials.Add(new Tutorial(TutorialName_1, TutorialDescription_1));
        tutorials.Add(new Tutorial(TutorialName_2, TutorialDescription_2));
        tutorials.Add(new Tutorial(TutorialName_1, TutorialDescription_1));
        tutorials.Add(new Tutorial(TutorialName_2, TutorialDescription_2));
        tutorials.Add(new Tutorial(TutorialName_1, TutorialDescription_1));
        tutorials.Add(new Tutorial(TutorialName_2, TutorialDescription_2));
    }






    #endregion

}
