/*
 * Serializable plain data for one item entry, with id, count and level fields.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Security.Cryptography;

[Serializable]
public class InvItem
{
    public string sk;
    public int id = 0;
    public int num = 0;
    public int lv = 0;
    public long euts = 0;
}
