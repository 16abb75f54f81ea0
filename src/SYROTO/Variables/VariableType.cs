/*
 * Serializable list of variable kinds, from Object and Unity types to primitives and vectors.
 */
using System;
using UnityEngine;

namespace SYROTO.Variables
{
    [Serializable]
    public enum VariableType
    {
        Object,
        GameObject,
        Component,
        Boolean,
        Integer,
        Float,
        String,
        Color,
        Vector2,
        Vector3,
        Vector4,
    }
}
