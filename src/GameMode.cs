/// <summary>
/// Lists the two game modes; Classic, numbered 0, is the default value.
/// </summary>
public enum GameMode { Classic, Extreme }
