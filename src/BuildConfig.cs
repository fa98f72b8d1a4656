/*
 * Describes which scenes make up each build and looks them up for the running game. Each
 * BuildDescriptor owns an ordered list of SceneDescriptor entries. BuildConfig keeps the builds
 * and the chosen activeBuildIndex. The two getSceneDescriptor overloads search only the active
 * build, either by the scene's index field or by its fullName. Setup gives a fresh component one
 * default build and one default scene, and its setup flag makes later calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

///////////////////////////////////////////////
/// Scene Descriptor
///////////////////////////////////////////////
[Serializable]
public class SceneDescriptor
{
    /// <summary>
    /// Setup writes a count into this field that is shared by all descriptors; none of the code
    /// here reads it.
    /// </summary>
    public static int counter=0;
    [SerializeField] public int sceneID;
    [SerializeField] public string level;
    [SerializeField] public string sceneName;
    [SerializeField] public string fullName;
    [SerializeField] public string scenePath;
    [SerializeField] public bool canSave;
    [SerializeField] public string sceneDataPath;

    [SerializeField] public bool enabled=true;

    /// <summary>
    /// The default of -1 for this field and for the two index fields below means "not assigned".
    /// </summary>
    [SerializeField] public int nextSceneID =-1;

    /// <summary>
    /// getSceneDescriptor(int) matches this field, not sceneID, and so do the static scene indices
    /// used by the loader and by SceneConfig.
    /// </summary>
    [SerializeField] public int index = -1;
    [SerializeField] public int nextSceneIndex = -1;
}


///////////////////////////////////////////////
/// Build Descriptor
///////////////////////////////////////////////
[Serializable]
public class BuildDescriptor
{
    [SerializeField] public string buildName;
    [SerializeField] public List<SceneDescriptor> scenes;

    /// <summary>
    /// Seeds every new build with one empty scene, so the scene list is never null or empty.
    /// </summary>
    public BuildDescriptor()
    {
        scenes = new List<SceneDescriptor>();
        scenes.Add(new SceneDescriptor());
    }
}

///////////////////////////////////////////////
/// Build Config
///////////////////////////////////////////////
[ Serializable ]
public class BuildConfig : MonoBehaviour
{
	[HideInInspector][SerializeField] public List<SceneDescriptor> sceneDescriptions;
	[SerializeField] public List<BuildDescriptor> builds;

    [SerializeField] public int activeBuildIndex;

    ///////////////////////////////////////////////
    /// Setup()
    ///////////////////////////////////////////////
    [HideInInspector] public bool setup = false;
    /// <summary>
    /// On its first call, Setup stores the old scene count into SceneDescriptor.counter. It then
    /// replaces both lists with new ones, so any entries held before are dropped.
    /// </summary>
    public void Setup() {
        if(setup==true) return;

        int counter = 0;
        if (sceneDescriptions != null) counter = sceneDescriptions.Count;
        SceneDescriptor.counter = counter;

        if (setup == true) return;

        sceneDescriptions = new List<SceneDescriptor>();
        builds = new List<BuildDescriptor>();

        // The lists were just created and are empty, so each one always gets a single default
        // entry here.
        if(sceneDescriptions.Count < 1)
            sceneDescriptions.Add(new SceneDescriptor());

        if (builds.Count < 1)
            builds.Add(new BuildDescriptor());


        // done
        setup = true;
    }

    private bool setupBuildRequested = false;

    [HideInInspector][SerializeField] public bool showScenesList=true;
    ///////////////////////////////////////////////
    /// START
    ///////////////////////////////////////////////
    void Start() {
    }

    ///////////////////////////////////////////////
    /// GET SCENE DESCRIPTOR
    ///////////////////////////////////////////////
    public SceneDescriptor getSceneDescriptor(int id) {

        // activeBuildIndex must be inside the builds list, or the indexer throws before this null
        // check runs.
        if(builds[activeBuildIndex] == null) {
            Debug.LogWarning("[BuildConfig] warning, selected build doesn't exist.");
            return null;
        }

        if (builds[activeBuildIndex].scenes == null) {
            Debug.LogWarning("[BuildConfig] warning, selected build has no scenes.");
            return null;
        }


        List<SceneDescriptor> scenes = builds[activeBuildIndex].scenes;

        // The search is linear and returns the first match, so when two scenes share an index, the
        // earlier one wins. No match returns null.
        foreach(SceneDescriptor scene in scenes) {
            if(scene.index == id) {
                return scene;
            }
        }

        return null;
    }

    ///////////////////////////////////////////////
    /// GET SCENE DESCRIPTOR BY NAME
    ///////////////////////////////////////////////
    public SceneDescriptor getSceneDescriptor(string name)
    {
        // Unlike the int overload, this one does no null checks, so the active build and its scene
        // list must exist.
        List<SceneDescriptor> scenes = builds[activeBuildIndex].scenes;

        foreach (SceneDescriptor scene in scenes)
        {
            // The comparison is exact and case-sensitive against fullName, which is also the name
            // later passed to SceneManager.LoadScene.
            if (scene.fullName == name)
            {
                return scene;
            }
        }

        return null;
    }
}
