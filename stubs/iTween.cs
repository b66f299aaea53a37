// Stand-in for the iTween animation script, so that the game's scripts run without it. Nothing is
// drawn, so each tween gives the object its end state at once; time, delay and easetype are taken
// and not animated.
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        easeInOutSine
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for(int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        target.transform.position = position;
    }

    /// <summary>
    /// Takes "position" (local when "isLocal" is true) or the last point of "path".
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 end;
        if(args.Contains("path"))
        {
            Vector3[] path = (Vector3[])args["path"];
            end = path[path.Length - 1];
        }
        else
        {
            end = (Vector3)args["position"];
        }

        if(args.Contains("isLocal") && (bool)args["isLocal"])
        {
            target.transform.localPosition = end;
        }
        else
        {
            target.transform.position = end;
        }
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        target.transform.rotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        target.transform.localScale = scale;
    }
}
