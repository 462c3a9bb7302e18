/*
 * Declares two delegate types that take the controller that was touched or lifted.
 */
using UnityEngine;

public delegate void FingerTouch(CNAbstractController FingerTouchedEvent);
public delegate void FingerLift(CNAbstractController FingerLiftedEvent);
