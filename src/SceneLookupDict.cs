/*
 * Scene names mapped to the camera and root object that SceneControl switches on.
 */
using UnityEngine;

[System.Serializable]
public class SceneLookupDict : SerializableDictionary<string, SceneRefs>
{

}

[System.Serializable]
public class SceneRefs
{
    public Camera camera;
    public GameObject sceneObject;
}
