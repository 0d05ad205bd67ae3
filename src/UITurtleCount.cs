using UnityEngine;

/// <summary>
/// Holds the count of turtles that reached the sea.
/// </summary>
public class UITurtleCount: MonoBehaviour{
    public static int score;
}
