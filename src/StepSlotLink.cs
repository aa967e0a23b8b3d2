/*
 * Declares a turn step that adds nothing to TurnStep.
 */
using UnityEngine;

public class StepSlotLink : TurnStep
{}
