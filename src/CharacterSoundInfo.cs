/*
 * Serializable record pairing an animation name with a sound name and delay.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterSoundInfo
{
    public string animationName;
    public string soundName;
    public float delay;
}
