/*
 * Serializable name-value pair whose Value property reads and writes its own public Unity object
 * field.
 */
using UnityEngine;
using System;

[Serializable]
public sealed class ObjectKvp : UnityNameValuePair<UnityEngine.Object>
{
    public UnityEngine.Object value;

    public ObjectKvp(string key, UnityEngine.Object value) : base(key, value) { }

    public override UnityEngine.Object Value { get => value; set => this.value = value; }
}
