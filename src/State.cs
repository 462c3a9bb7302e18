/*
 * Declares the enums for game mode and vehicle mode; PlayerController branches on VehicleState.
 */
using UnityEngine;

public enum GameState
{
    playing,
    menu,
    paused
}
public enum VehicleState
{
    driving,
    flying,
    transition
}
