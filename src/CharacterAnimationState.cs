/*
 * Numeric codes for the four character animation states, idle through die.
 */
using System;

[Serializable]
public enum CharacterAnimationState : int
{
    idle = 0,
    walk = 1,
    jump = 2,
    die = 3,
}
