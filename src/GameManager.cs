using UnityEngine;
using InputSystem;

public class GameManager : Singleton<GameManager> {
    public ResolutionOption[] SupportedResolutions;

    public int ClientVersion = 1;
    public int ServerVersion = 1;
    
    public int TargetFrameRate = 60;

    private GameState _gameState;
    public GameState GameState
    {
        get { return _gameState; }
        set { _gameState = value; }
    }

    private GameSettings _settings;
    public GameSettings Settings
    {
        get { return _settings; }
    }

    /// <summary>
    /// Settings are loaded first. InputManager is initialized before InputActions because action
    /// queries read its deadzone factor and gamepad states.
    /// </summary>
    protected void Start()
    {
        _settings = GameSettings.Load();

        Singleton<InputManager>.Instance.Initialize();
        Singleton<InputManager>.Instance.MarkIndestructible();

        Singleton<InputActions>.Instance.Initialize();
        Singleton<InputActions>.Instance.MarkIndestructible();
        
        MarkIndestructible();
    }
}
