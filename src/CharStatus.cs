using UnityEngine;

/// <summary>
/// Hugging has no behavior in Character.Update, and Hurt and Shot are only left once their timer
/// runs out.
/// </summary>
public enum CharStatus { Idle, Moving, Hugging, Hurt, Shot, Running };
