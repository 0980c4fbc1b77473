/*
 * Represents one row of an options list: a title label under Canvas/Text and a Field child holding
 * a control chosen by FieldType. Assigning a new type other than NONE destroys whatever is under
 * Field and instantiates a prefab from Resources. The Checkbox prefab is used for CHECKBOX and the
 * Counter prefab for every other type, placed at Field's local origin.
 */
using UnityEngine;
using UnityEngine.UI;
using Piano.Gui;
using Torvotor.GUI;

public class OptionRow : MonoBehaviour
{
    public enum FieldTypes
    {
        NONE,
        COUNTER,
        SELECTBOX,
        CHECKBOX,
        SLIDER
    }

    private FieldTypes fieldType;

    public FieldTypes FieldType
    {
        get
        {
            return fieldType;
        }
        set
        {
            // NONE is ignored rather than clearing the field, so this setter cannot reset a row to
            // empty.
            if(value == FieldTypes.NONE)
            {
                return;
            }

            System.Type type = typeof(PianoGUICounter);
            switch(fieldType)
            {
                case FieldTypes.CHECKBOX:
                    type = typeof(GUICheckBox);
                    break;
                case FieldTypes.COUNTER:
                    type = typeof(PianoGUICounter);
                    break;
                case FieldTypes.SELECTBOX:
                    break;
                case FieldTypes.SLIDER:
                    break;
                case FieldTypes.NONE:
                    break;
                default:
                    type = typeof(PianoGUICounter);
                    break;

            }

            Debug.Log(type);
            // Assigning the current type again does nothing, so the control is not rebuilt.
            if(!Equals(fieldType, value))
            {
                foreach (Transform old in field.transform) Destroy(old.gameObject);

                fieldType = value;

                Component control = value == FieldTypes.CHECKBOX ? (Component)Instantiate(Resources.Load<GUICheckBox>("Prefabs/GUI/Checkbox")) : Instantiate(Resources.Load<PianoGUICounter>("Prefabs/GUI/Counter"));
                control.transform.parent = field.transform;
                // Setting transform.parent keeps the world position, so localPosition is reset
                // afterwards to place the control at Field's origin.
                control.transform.localPosition = new Vector2(0, 0);
            }
        }
    }

    private Text titleText
    {
        get
        {
            return transform.FindChild("Canvas/Text").GetComponent<Text>();
        }
    }

    public string Title
    {
        get
        {
            return titleText.text;
        }
        set
        {
            titleText.text = value;
        }
    }

    private GameObject field
    {
        get
        {
            return transform.Find("Field").gameObject;
        }
    }

	// Use this for initialization
	void Awake () {
        // Setting NONE returns at once, so Awake leaves the row empty with fieldType at its
        // default NONE until a type is assigned.
        FieldType = FieldTypes.NONE;
	}
}
