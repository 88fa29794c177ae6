/*
 * Bundles a clip with loop and auto-destroy flags; [Serializable] lets Unity store and edit it
 * inline.
 */
using System;
using UnityEngine;

[Serializable] public struct AudioData
{
    public AudioClip clip;
    public bool shouldLoop;
    public bool shouldAutoDestroy;
}
