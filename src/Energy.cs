/*
 * One energy entry: limits, regen seconds, price, owned count and full-at timestamp.
 */
using UnityEngine;

public class Energy
{
    public string coopid;
    public int id;
    public int max;
    public int regen;
    public int price;
    public int own;
    public string timestamp;
}
