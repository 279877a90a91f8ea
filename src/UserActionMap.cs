/*
 * Stores the key, button and axis bindings for every game action, plus a deadzone, in an XML file
 * through the Settings base. Load reads or defaults the file, groups the flat Actions array into
 * per-action lists in MappedActions, and pushes the stored deadzone into the InputManager
 * singleton so bindings built afterward pick it up. GetInputData reads those lists, so it requires
 * MappedActions to have been built by Load, Update or a direct call to GenerateMappedActions.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using InputSystem;
using UnityEngine;

[XmlRoot("KeyBindings")]
public class UserActionMap : Settings
{
    public float MinimumCircularDeadzone;

    [XmlArray("ActionMap"), XmlArrayItem("Action")]
    public InputData[] Actions;

    /// <summary>
    /// Not saved; rebuilt from Actions as one list per InputAction value, indexed by that value
    /// cast to int.
    /// </summary>
    [XmlIgnore]
    public List<InputData>[] MappedActions;

    public UserActionMap()
    {
    }

    public UserActionMap(InputData[] data)
    {
        Actions = data;
    }

    public override string FileName { get { return "KeyBindings.xml"; } }
    public void Save() { Save<UserActionMap>(); }

    public static UserActionMap Load()
    {
        UserActionMap settings = Settings.Load<UserActionMap>(new UserActionMap().FileName);
        settings.GenerateMappedActions();
        InputManager.Instance.Deadzone = settings.MinimumCircularDeadzone;
        return settings;
    }

    public InputData GetInputData(InputAction action)
    {
        return GetInputData(action, InputData.InputType.Both);
    }

    public InputData GetInputData(InputAction action, InputData.InputType type)
    {
        // With exactly one binding whose Type overlaps the requested mask, the stored object
        // itself is returned, so changes a caller makes to it alter the map.
        if (MappedActions[(int)action].Count == 1 && (MappedActions[(int)action][0].Type & type) != 0)
            return MappedActions[(int)action][0];

        // Otherwise a fresh binding with empty arrays is tagged with the requested mask and filled
        // with every key, button and axis of each overlapping binding in list order, or returned
        // empty when none overlap. E.g. a Keyboard binding {W} and a Both binding {UpArrow}
        // queried with Gamepad yield only UpArrow, since 2 & 1 is 0 and 3 & 1 is 1.
        InputData output = new InputData(action);
        
        output.SetType(type);

        foreach (InputData data in MappedActions[(int)action])
        {
            if ((data.Type & type) != 0)
            {
                output.Add(data.Keys);
                output.Add(data.Buttons);
                output.Add(data.Axes);
            }
        }

        return output;
    }

    public void GenerateMappedActions()
    {
        int actionCount = System.Enum.GetValues(typeof(InputAction)).Length;

        InputAction[] actions = (InputAction[])System.Enum.GetValues(typeof(InputAction));
        MappedActions = new List<InputData>[actions.Length];

        for (int i = 0; i < actionCount; i++)
        {
            MappedActions[i] = new List<InputData>();

            foreach (InputData data in Actions)
            {
                if (data.Action == actions[i])
                {
                    MappedActions[i].Add(data);
                }
            }
        }
    }

    public override void Default()
    {
        MinimumCircularDeadzone = InputManager.Instance.Deadzone;

        List<InputData> data = new List<InputData>();

        foreach (InputAction action in System.Enum.GetValues(typeof(InputAction)))
        {
            switch (action)
            {
                case InputAction.MoveUp:
                    data.Add(new InputData(InputAction.MoveUp, KeyCode.W, null, Axis.LeftStickUp));
                    break;
                case InputAction.MoveLeft:
                    data.Add(new InputData(InputAction.MoveLeft, KeyCode.A, null, Axis.LeftStickLeft));
                    break;
                case InputAction.MoveRight:
                    data.Add(new InputData(InputAction.MoveRight, KeyCode.D, null, Axis.LeftStickRight));
                    break;
                case InputAction.MoveDown:
                    data.Add(new InputData(InputAction.MoveDown, KeyCode.S, null, Axis.LeftStickDown));
                    break;
                case InputAction.Attack:
                    data.Add(new InputData(InputAction.Attack, KeyCode.Mouse0, ButtonCode.B));
                    break;
                case InputAction.Dodge:
                    data.Add(new InputData(InputAction.Dodge, KeyCode.Mouse1, ButtonCode.A));
                    break;
            }
        }


        Actions = data.ToArray();
    }

    protected override void Update()
    {
        // On a version change every stored binding is replaced by the defaults; only a nonzero
        // deadzone from the file is kept.
        UserActionMap update = DefaultSettings<UserActionMap>();

        if (MinimumCircularDeadzone == 0)
        {
            MinimumCircularDeadzone = update.MinimumCircularDeadzone;
        }

        List<InputData> actions = new List<InputData>();
        actions.Clear();

        foreach (InputData data in update.Actions)
        {
            actions.Add(data);
        }        

        Version = GameManager.Instance.ClientVersion;

        Actions = actions.ToArray();

        // Rebuilding keeps MappedActions in step with the replaced Actions array.
        GenerateMappedActions();
    }
}
