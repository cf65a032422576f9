/*
 * Holds shared statics: a fixed list of 42 numbers, plus three particle prefabs that Awake loads
 * from Resources for other scripts such as WorldSelectButtons to spawn.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class VarHolder : MonoBehaviour
{
    /// <summary>
    /// Entries written without f, such as 6 and 0, are boxed ints, so callers must convert them
    /// rather than cast straight to float.
    /// </summary>
    [NonSerialized]
    public static UnityScript.Lang.Array times = new UnityScript.Lang.Array(new object[]{
        2.5f,
        4.4f,
        6,
        3.4f,
        3.1f,
        2.5f,
        3.8f,
        5.9f,
        5.8f,
        9.6f,
        8.8f,
        9.6f,
        7.9f,
        10.5f,
        8.2f,
        8.3f,
        9.6f,
        3.9f,
        5.7f,
        9,
        8.1f,
        14.5f,
        11.7f,
        19,
        11,
        8.2f,
        7.5f,
        7.2f,
        19.7f,
        8.7f,
        17.3f,
        19.7f,
        15.6f,
        37.5f,
        29.9f,
        28.4f,
        35,
        0,
        40,
        0,
        0,
        0
    });

    [NonSerialized]
    public static GameObject starPar;
    [NonSerialized]
    public static GameObject starBigPar;
    [NonSerialized]
    public static GameObject telePar;

    public void Awake()
    {
        print("happened");
        // These stay null until some VarHolder's Awake runs, and a missing resource also leaves
        // null.
        VarHolder.starPar = Resources.Load("StarParticle", typeof(GameObject)) as GameObject;
        VarHolder.starBigPar = Resources.Load("StarParticleBig", typeof(GameObject)) as GameObject;
        VarHolder.telePar = Resources.Load("TeleportParticle", typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// Must run through StartCoroutine: after one second of scaled time it sends CurrentAddSub with
    /// chg to the object named MovingButtons.
    /// </summary>
    public IEnumerator ToNextWorld(int chg)
    {
        yield return new WaitForSeconds(1);
        GameObject.Find("MovingButtons").SendMessage("CurrentAddSub", chg);
    }
}
