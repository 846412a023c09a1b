/*
 * Plain data holder for one question: its voice clip, sprite and local position, plus three lists
 * each (positions, sprites, texts) for items and for VungChon entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataGameKeoThaNew
{
    public AudioClip voiceQues;
    public Sprite spriteQues;
    public Vector3 localPosQues;

    public List<Vector3> localPosItem = new List<Vector3>();
    public List<Sprite> spriteItem = new List<Sprite>();
    public List<string> textItem = new List<string>();

    public List<Vector3> localPosVungChon = new List<Vector3>();
    public List<Sprite> spriteVungChon = new List<Sprite>();
    public List<string> textVungChon = new List<string>();
}
