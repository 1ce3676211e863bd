/*
 * Serializable team record: an integer id and a localized name read as a string.
 */
using System;
using UnityEngine;
using Localization;

[Serializable]
public class Team
{
    public String Name => (string)teamName;
    public int Id => id;

    [SerializeField]
    private LocalizedStringBundle teamName;

    [SerializeField]
    private int id;
}
