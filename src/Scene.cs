/*
 * Runs one game location as a MonoBehaviour. Initialize collects the controllers, zoom objects,
 * map and dialog data, places the player at the entry transition and starts the opening scenarios.
 * Update then animates idle controllers, re-sorts depth, updates the scene objects and reopens the
 * dialog menu whenever no scenario is running. Scene objects are found by walking the children of
 * the "Things" object, with the children of "SORTED" taken in place of it, and scenario calls name
 * objects by the GetHashCode of their names. GenerateShape and ReleaseShape build and free an
 * outline mesh around a collider, and Export and Import save and restore object state as groups of
 * four ints.
 */
using System;
using System.Collections;                   //IEnumerator
using System.Collections.Generic;          //List<>
using System.Linq;
using UnityEngine;
using Assets.Project.Scripts.Base.Scene;
using Action = Assets.Project.Scripts.Base.Scenario.Action;
using Assets.Project.Scripts.Base.Scene.Delineation;
using Assets.Project.Scripts.Base.Scene.Dialog;

/// <summary>
/// Exposes the dialog set of a scene; Scene implements it together with the namespaced
/// SceneInterface.
/// </summary>
interface SceneInterface
{
    Dialogs Dialogs();
}

/// <summary>
/// Initialize must run before Update and before the lookup methods, because it fills playerObjects,
/// sortSets, zoneColliderObjects and dialogs.
/// </summary>
public class Scene : MonoBehaviour, SceneInterface, Assets.Project.Scripts.Base.Scene.SceneInterface
{
    /// <summary>
    /// A group of objects under SORTED that share the same sortingSet value; ZOrderUpdate reorders
    /// the objects list in place and keeps that order from frame to frame.
    /// </summary>
    public class SortSet
    {
        public List<SceneObject> objects;
    }

    /// <summary>
    /// Target spacing, in collider local units, between the resampled points of a highlight
    /// outline.
    /// </summary>
    private const float shapeSegment = 0.05f;
    /// <summary>
    /// Full thickness of the outline strip; each point puts a vertex half of this on either side.
    /// </summary>
    private const float shapeWidth = 0.04f;
    /// <summary>
    /// Number of neighbour-averaging passes run over each resampled outline.
    /// </summary>
    private const int relaxCount = 2;
    /// <summary>
    /// Scales the sideways shift applied to each outline point before the strip is built.
    /// </summary>
    private const float offset = 1.0f;

    /// <summary>
    /// Set by GenerateShape to the MeshRenderer on this object, which is added if missing.
    /// </summary>
    private MeshRenderer renderer;
    private Material shapeMaterial;
    private MeshFilter filter;

    [HideInInspector]
    public MapPart currentMap = MapPart.noneMap;
    [HideInInspector]
    public bool FloatingCamera = false;
    public AudioClip SoundEffects;
    public AudioClip Music;
    public AudioClip[] ScenarioClips;

    /// <summary>
    /// Scenario text for this location, read from Delineation in Initialize and always played last
    /// at start.
    /// </summary>
    private string DefaultScenario;
    /// <summary>
    /// Start scenarios from Delineation; only the first entry is used, and only when no complete
    /// stored state exists for the location.
    /// </summary>
    private List<string> ScenarioStart;

    private SceneMap mapLocation;
    private SceneZoom[] zoomObjects;
    private ControllerObject[] playerObjects;
    private ControllerObject activeController = null;
    private string activeControllerName = null;
    /// <summary>
    /// Built once in Initialize from the SORTED children, grouped by sortingSet.
    /// </summary>
    private List<SortSet> sortSets;
    /// <summary>
    /// Objects that had a zoneCollider and were enabled when Initialize ran.
    /// </summary>
    private List<SceneObject> zoneColliderObjects;

    private Dialogs dialogs;
    /// <summary>
    /// Holds the int id of the dialog that RunDialog last opened; OnUserClicksDialog and Update
    /// pass it back to dialogs.
    /// </summary>
    private int DialogName;
    /// <summary>
    /// True while the dialog menu is open, so Update does not open it again every frame.
    /// </summary>
    private bool displayDialog;

    /// <summary>
    /// One closed outline: the resampled points of a collider path and the object whose transform
    /// maps them to world space.
    /// </summary>
    private class Shape
    {
        public Vector2[] path;
        public SceneObject sceneObject;
    }

    /// <summary>
    /// Destroys the mesh held by the filter so repeated highlights do not pile up meshes, then
    /// forgets the filter; GenerateShape calls this first, so every early return leaves no outline
    /// shown.
    /// </summary>
    public void ReleaseShape()
    {
        if (filter != null)
        {
            Destroy(filter.mesh);
            filter.mesh = null;
        }
        filter = null;
    }

    /// <summary>
    /// Draws a strip of shapeWidth along each path of the object's PolygonCollider2D. Each path is
    /// turned counter-clockwise, resampled at equal arc lengths, smoothed and then widened into
    /// quads. Nothing is drawn when the object is null, has colliderHighlight off or has no polygon
    /// collider.
    /// </summary>
    public void GenerateShape(SceneObject sceneObject, Texture2D texture)
    {
        ReleaseShape();
        if (sceneObject == null)
        {
            return;
        }
        if (!sceneObject.colliderHighlight)
        {
            return;
        }
        PolygonCollider2D poly = sceneObject.gameObject.GetComponent<PolygonCollider2D>();
        if (poly == null)
        {
            return;
        }
        // Sized for every path; an empty path leaves its slot to be reused by the next path, since
        // count is not advanced for it.
        Shape[] shapes = new Shape[poly.pathCount];
        int count = 0;
        for (int c = 0; c < poly.pathCount; c++)
        {
            Shape shape = new Shape();
            shapes[count] = shape;
            shape.sceneObject = sceneObject;
            Vector2[] path = poly.GetPath(c);
            if (path.Length < 1)
            {
                continue;
            }
            //---
            int normalIn = 0;
            int normalAll = 0;
            // Plain average of the vertices, used only as a reference point for the winding test.
            Vector2 center = new Vector2(0.0f, 0.0f);
            for (int p = 0; p < path.Length; p++)
            {
                center += path[p];
            }
            center /= (float)path.Length;
            for (int p = 0; p < path.Length; p++)
            {
                Vector2 sv0 = path[p];
                // Adding path.Length before the modulo wraps the last vertex back to the first.
                Vector2 sv1 = path[(path.Length + (p + 1)) % path.Length];
                Vector2 v = center - sv0;
                // The edge from sv0 to sv1 rotated a quarter turn to its left. For the
                // counter-clockwise square (0,0),(1,0),(1,1),(0,1) the first edge gives (0,1),
                // whose dot with the vector to the centre (0.5,0.5) is positive, so it is not
                // counted.
                Vector2 normal = new Vector2(sv0.y - sv1.y, sv1.x - sv0.x);
                if (Vector2.Dot(v, normal) < 0)
                {
                    normalIn++;
                }
                normalAll++;
            }
            // If most left normals point away from the centre, the path runs clockwise and is
            // reversed, so every later step sees counter-clockwise order.
            if ((normalIn * 2) > normalAll)
            {
                // Values are read from a second GetPath call rather than from path itself, so the
                // in-place writes never read an entry already overwritten.
                Vector2[] pathNormal = poly.GetPath(c);
                for (int p = 0; p < path.Length; p++)
                {
                    path[p] = pathNormal[path.Length - 1 - p];
                }
            }
            // Perimeter including the closing edge from the last vertex back to the first.
            float pathLen = 0;
            for (int p = 0; p < path.Length; p++)
            {
                pathLen += (path[(p + 1) % path.Length] - path[p]).magnitude;
            }
            // A unit square (perimeter 4) gives 80 points; a path of perimeter 0.1 gives 2, which
            // is raised to the minimum of 3 so the loop still has area.
            int pathNumber = (int)(pathLen / shapeSegment);
            if (pathNumber < 3)
            {
                pathNumber = 3;
            }
            shape.path = new Vector2[pathNumber];
            //---
            float lengh = 0;
            int px = 0;
            for (int p = 0; p < pathNumber; p++)
            {
                // Target arc length of point p is (p+1)/N of the perimeter, minus the length
                // already passed, which leaves the distance into edge px. On the square with N=80,
                // point 0 lands 0.05 along the first edge and point 79 lands at the end of the
                // closing edge, back at the first vertex.
                float length = (float)(p + 1) / (float)pathNumber;
                length *= pathLen;
                length -= lengh;
                for (int a = px; a < path.Length; a++)
                {
                    float dist = (path[(a + 1) % path.Length] - path[a]).magnitude;
                    // The last edge takes any remainder, so rounding error can never run the
                    // search past the end of the path.
                    if ((length <= dist) || ((a + 1) == path.Length))
                    {
                        // A zero-length edge would divide by zero, so its start vertex is used as
                        // it is.
                        if (dist < Mathf.Epsilon)
                        {
                            shape.path[p] = path[a];
                        }
                        else
                        {
                            shape.path[p] = Utils.Lerp(path[a], path[(a + 1) % path.Length], Utils.Saturate(length / dist));
                        }
                        px = a;
                        break;
                    }
                    else
                    {
                        length -= dist;
                        lengh += dist;
                    }
                }
            }
            // Each pass replaces a point with the mean of itself and its two neighbours. The pass
            // runs in place, so the previous neighbour has already been smoothed in that same
            // pass.
            for (int relax = 0; relax < relaxCount; relax++)
            {
                for (int p = 0; p < shape.path.Length; p++)
                {
                    shape.path[p] = (shape.path[p] + shape.path[(p - 1 + shape.path.Length) % shape.path.Length] + shape.path[(p + 1) % shape.path.Length]) / 3;
                }
            }
            count++;
        }
        // Only the shapes that got a path are drawn.
        Array.Resize(ref shapes, count);

        //---
        int vCount = 0;
        int iCount = 0;
        foreach (Shape shape in shapes)
        {
            // Every point adds two vertices (both sides of the strip) and two triangles (six
            // indices); 80 points give 160 vertices and 480 indices.
            vCount += shape.path.Length * 2;
            iCount += shape.path.Length * 6;
        }
        //---
        Vector3[] vertices = new Vector3[vCount];
        Vector2[] uvs = new Vector2[vCount];
        int[] triangles = new int[iCount];
        int vv = 0;
        int ii = 0;

        foreach (Shape shape in shapes)
        {
            // First vertex of this shape in the shared arrays, so the triangle indices of several
            // paths do not overlap.
            int vs = vv;
            for (int p = 0; p < shape.path.Length; p++)
            {
                int i0 = p * 2 + 0;
                int i1 = p * 2 + 1;
                // The next point wraps to point 0, which closes the strip into a ring.
                int i2 = ((p + 1) % shape.path.Length) * 2 + 0;
                int i3 = ((p + 1) % shape.path.Length) * 2 + 1;
                triangles[ii++] = vs + i0;
                triangles[ii++] = vs + i2;
                triangles[ii++] = vs + i1;
                triangles[ii++] = vs + i1;
                triangles[ii++] = vs + i2;
                triangles[ii++] = vs + i3;
                //---
                Vector2 p0 = shape.path[(p - 1 + shape.path.Length) % shape.path.Length];
                Vector2 c0 = shape.path[p];
                Vector2 n0 = shape.path[(p + 1) % shape.path.Length];
                // Right-hand normals of the incoming and outgoing edges, made by rotating (x,y) to
                // (y,-x); on counter-clockwise paths these point away from the centre on most
                // edges.
                Vector2 normal = (c0 - p0).normalized;
                normal = new Vector2(normal.y, -normal.x);
                Vector2 normalNext = (n0 - c0).normalized;
                normalNext = new Vector2(normalNext.y, -normalNext.x);
                // Averaging the two normals gives a corner direction between them, so neighbouring
                // quads share their vertices without a gap.
                Vector2 normal0 = (normal + normalNext).normalized;
                Vector2 center = shape.path[p];
                // The shift uses the dot of the corner normal with the outgoing direction. On a
                // straight run these are perpendicular, the dot is 0 and the point stays put; only
                // at bends does it move.
                center += normal0 * Vector2.Dot(normal0, (n0 - c0).normalized) * shapeWidth * offset;
                // U goes from 0 to 1 across the strip and V stays 0, so the texture is sampled
                // along one row across the width.
                uvs[vv + 0] = new Vector2(0.0f, 0.0f);
                uvs[vv + 1] = new Vector2(1.0f, 0.0f);
                vertices[vv + 0] = center - normal0 * shapeWidth * 0.5f;
                vertices[vv + 1] = center + normal0 * shapeWidth * 0.5f;
                //---
                Vector3 v0 = new Vector3(vertices[vv + 0].x, vertices[vv + 0].y, 0.0f);
                Vector3 v1 = new Vector3(vertices[vv + 1].x, vertices[vv + 1].y, 0.0f);
                v0 = shape.sceneObject.transform.TransformPoint(v0);
                v1 = shape.sceneObject.transform.TransformPoint(v1);
                vertices[vv + 0].x = v0.x;
                vertices[vv + 0].y = v0.y;
                vertices[vv + 1].x = v1.x;
                vertices[vv + 1].y = v1.y;
                //---
                vv += 2;
            }
        }
        //---
        filter = GetComponent<MeshFilter>();
        if (filter == null)
        {
            filter = gameObject.AddComponent<MeshFilter>();
        }
        renderer = GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            renderer = gameObject.AddComponent<MeshRenderer>();
        }
        renderer.sortingLayerName = "ui";
        renderer.sortingOrder = 999;
        // With a Renderer on the object, the outline draws one order above it in the same layer.
        // Without one, the order comes from depth: z = -0.35 gives floor(35 + 0.5) * 2 = 70 in the
        // things layer.
        Renderer r = sceneObject.GetComponent<Renderer>();
        if (r != null)
        {
            renderer.sortingOrder = r.sortingOrder + 1;
            renderer.sortingLayerName = r.sortingLayerName;
        }
        else
        {
            renderer.sortingOrder = (int)(Mathf.Floor(-sceneObject.transform.position.z * 100.0f + 0.5f)) * 2;
            renderer.sortingLayerName = "things";
        }
        // The material is created on the first call and given the texture on each.
        if (shapeMaterial == null)
        {
            shapeMaterial = new Material(Shader.Find("Sprites/Default"));
        }
        renderer.sharedMaterial = shapeMaterial;
        shapeMaterial.mainTexture = texture;
        //---
        filter.mesh.vertices = vertices;
        filter.mesh.uv = uvs;
        filter.mesh.triangles = triangles;
    }

    /// <summary>
    /// UNLOCK when idle; PlayScenario sets RUN_SCENARIO and OnEndScenario sets it back.
    /// </summary>
    private Status statusScene = Status.UNLOCK;


    /// <summary>
    /// Last bottom position of petka or anka while active; GetPosController returns it when neither
    /// is usable.
    /// </summary>
    private Vector3 oldPosition = Vector3.zero;

    public SceneMap MapLocation
    {
        get { return mapLocation; }
    }
    public SceneZoom[] ZoomObjects
    {
        get { return zoomObjects; }
    }
    public List<SceneObject> ZoneColliderObjects
    {
        get { return zoneColliderObjects; }
    }

    public Dialogs Dialogs()
    {
        return dialogs;
    }

    public MapPart GetCurrentMap()
    {
        return currentMap;
    }

    public bool IsFloatingCamera()
    {
        return FloatingCamera;
    }

    /// <summary>
    /// Depends on mapLocation, which Initialize assigns.
    /// </summary>
    public float GetWidthBackground()
    {
        return mapLocation.GetWidth();
    }

    /// <summary>
    /// Only petka or anka, and only while active, give a live position; any other controller falls
    /// back to the stored one.
    /// </summary>
    public Vector2 GetPosController()
    {
        if (activeController != null)
        {
            if ((activeController.name == "petka") || (activeController.name == "anka"))
            {
                if (activeController.IsActive())
                {
                    return activeController.GetBottomPos();
                }
            }
        }
        return oldPosition;
    }

    public AudioClip GetSoundEffect()
    {
        return SoundEffects;
    }

    public AudioClip GetMusic()
    {
        return Music;
    }

    public string GetLocationName()
    {
        return gameObject.name;
    }

    /// <summary>
    /// Expects the object name to begin with Location and drops those first eight characters
    /// without checking them; LocationHouse gives House.
    /// </summary>
    public string GetLocationShortName()
    {
        return gameObject.name.Substring("Location".Length);
    }

    public void SetQuake(int waitTime)
    {
        StartCoroutine(Quake(waitTime));
    }

    /// <summary>
    /// Runs ceil(waitTime * 0.01) cycles, so 250 gives 3. Each cycle shifts Things and the map 0.1
    /// to the right for 0.05 s, then puts both at the origin for 0.05 s. The z coordinate is set to
    /// 0 as well.
    /// </summary>
    IEnumerator Quake(int waitTime)
    {
        GameObject things = GameObject.Find("Things");
        for (int i = 0; i < (waitTime * 0.01f); i++)
        {
            things.transform.position = new Vector3(things.transform.position.x + 0.1f, things.transform.position.y);
            mapLocation.transform.position = new Vector3(mapLocation.transform.position.x + 0.1f, mapLocation.transform.position.y);
            yield return new WaitForSeconds(0.05f);
            mapLocation.transform.position = Vector2.zero;
            things.transform.position = Vector2.zero;
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Turn, SpeakBegin, SpeakEnd, Stop and BaseAction find the controller whose name hashes to
    /// objectId and do nothing when none matches; FindController logs the miss.
    /// </summary>
    public void Turn(int objectId, int direction)
    {
        ControllerObject coe = FindController(objectId);
        if (coe != null)
        {
            coe.Direction(direction);
        }
    }
    public void SpeakBegin(int objectId)
    {
        ControllerObject coe = FindController(objectId);
        if (coe != null)
        {
            coe.Speak();
        }
    }
    public void SpeakEnd(int objectId)
    {
        ControllerObject coe = FindController(objectId);
        if (coe != null)
        {
            coe.SpeakStop();
        }
    }

    public Status GetStatus()
    {
        return statusScene;
    }

    public void Stop(int objectId, bool jumpToEnd = false)
    {
        ControllerObject coe = FindController(objectId);
        if (coe != null)
        {
            coe.Stop(jumpToEnd);
        }
    }

    /// <summary>
    /// Walks toward the target's locator when it has one and its transform otherwise. Returns what
    /// MoveTo returns, or 0 when either lookup fails.
    /// </summary>
    public float SetMove(int objectId, int toObjectId)
    {
        ControllerObject coe = FindController(objectId);
        if (coe == null)
        {
            return 0.0f;
        }
        SceneObject soe = FindSceneObject(toObjectId);
        if (soe == null)
        {
            return 0.0f;
        }
        Vector3 pos = soe.locator != null ? soe.locator.transform.position : soe.transform.position;
        return coe.MoveTo(pos);
    }

    public void SetPos(int objectId, float x, float y)
    {
        SceneObject soe = FindSceneObject(objectId);
        if (soe != null)
        {
            soe.SetPos(new Vector2(x, y));
        }
    }

    /// <summary>
    /// Places the object at the target's locator position at once, with no walk.
    /// </summary>
    public void Jump(int objectId, int toObjectId)
    {
        SceneObject soe = FindSceneObject(objectId);
        SceneObject toSce = FindSceneObject(toObjectId);
        if ((soe == null) || (toSce == null))
        {
            return;
        }
        soe.SetPos(toSce.getLocatorPos());
    }
    //---
    public void BaseAction(int objectId, int idAnimation)
    {
        ControllerObject contr = FindController(objectId);
        if (contr != null)
        {
            contr.PlayAnimation(idAnimation);
        }
    }
    //-----------------------------------------------------------------------

    public void OnEndScenario()
    {
        Main.ui.SetShowCursor(true);
        statusScene = Status.UNLOCK;
    }

    /// <summary>
    /// Opens the menu only when PlayDialog succeeds and items exist. If the list is empty,
    /// displayDialog stays false and Update keeps trying each frame while the dialog is playing.
    /// </summary>
    public void RunDialog(int idDialog)
    {
        DialogName = idDialog;
        if (dialogs.PlayDialog(DialogName))
        {
            List<int> items = dialogs.GetItemsDialog(DialogName);
            if (0 == items.Count)
            {
                return;
            }
            Main.ui.OpenDialog(items);       //<<< Передача
            displayDialog = true;
        }
    }

    /// <summary>
    /// Runs the scenario text returned for the chosen line. Clearing displayDialog lets Update show
    /// the menu again once that scenario ends, if the dialog is still playing.
    /// </summary>
    public void OnUserClicksDialog(int line)
    {
        string cmd = dialogs.PlayItemDialog(DialogName, line);
        displayDialog = false;
        PlayScenario(cmd);
    }

    /// <summary>
    /// Clears the active controller first, so a failed lookup leaves none active. Controllers with
    /// inactive game objects are skipped; if two active ones share the name, the later one wins.
    /// </summary>
    public bool SetActiveController(string name)
    {
        activeController = null;
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        foreach (ControllerObject c in playerObjects)
        {
            if (c == null)
            {
                continue;
            }
            if ((name == c.name) && (c.gameObject.activeSelf))
            {
                activeController = c;
            }
        }
        if (null == activeController)
        {
            return false;
        }
        return true;
    }
    public string GetActiveController()
    {
        if (null != activeController)
        {
            return activeController.name;
        }
        return null;
    }
    /// <summary>
    /// True if any controller with an active game object has this name; the active controller is
    /// not changed.
    /// </summary>
    public bool FindController(string name)
    {
        foreach (ControllerObject c in playerObjects)
        {
            if ((name == c.name) && (c.gameObject.activeSelf))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Falls back in order: the stored name, then petka, then the first controller in playerObjects
    /// whose game object is active. The UI is asked to validate its action afterwards in every
    /// case.
    /// </summary>
    public void SetupActiveController()
    {
        //---Назначаем контроллер активным
        SetActiveController(activeControllerName);
        if (null == activeController)
        {
            SetActiveController("petka");
        }
        if ((null == activeController) && (playerObjects != null))
        {
            foreach (ControllerObject c in playerObjects)
            {
                if (c != null)
                {
                    if (SetActiveController(c.name))
                    {
                        break;
                    }
                }
            }
        }
        Main.ui.ValidateAction();
    }

    public void SetActiveControllerName(string name)
    {
        activeControllerName = name;
    }

    public string GetActiveControllerName()
    {
        return activeControllerName;
    }

    public void MoveToPoint(Vector3 cursorPosition)
    {
        if (null != activeController)
        {
            activeController.MoveTo(cursorPosition);
        }
    }

    /// <summary>
    /// Skipped entirely while paused. Requires Initialize to have filled playerObjects, sortSets
    /// and dialogs.
    /// </summary>
    public void Update()
    {
        if (Main.instance.Paused())
        {
            return;
        }
        if (activeController != null)
        {
            if ((activeController.name == "petka") || (activeController.name == "anka"))
            {
                if (activeController.IsActive())
                {
                    oldPosition = activeController.GetBottomPos();
                }
            }
        }
        //---
        if (statusScene == Status.UNLOCK)
        {
            // Random.Range with int bounds excludes 1000, so an idle controller has a 1 in 1000
            // chance per frame of playing the L_F animation, and only while no scenario runs.
            for (int i = 0; i < playerObjects.Count(); i++)
            {
                if (playerObjects[i].isNoAnimation())
                {
                    if (UnityEngine.Random.Range(0, 1000) == 55)
                    {
                        playerObjects[i].PlayAnimation("L_F".GetHashCode());
                    }
                }
            }
        }
        //---Выполняем обработку Z-order
        ZOrderUpdate();
        //---Выполняем обновления обьетов на сцене
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (so != null)
            {
                if (so.IsActive())
                {
                    so.SceneObjectUpdate();
                }
            }
        }
        //---
        if (IsPlayScenario())
        {
            return;
        }
        if (!dialogs.IsPlay())
        {
            return;
        }
        if (displayDialog)
        {
            return;
        }
        List<int> items = dialogs.GetItemsDialog(DialogName);
        if (0 == items.Count)
        {
            return;
        }
        Main.ui.OpenDialog(items);          //<<< Передача
        displayDialog = true;
    }

    /// <summary>
    /// Lets foreach run over the Scene itself. It yields the direct children of Things, replacing a
    /// child named SORTED with that child's own children, one level deep. Inactive objects are
    /// included, Things is looked up again on every call, and the sequence is empty when Things is
    /// missing.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        GameObject things = GameObject.Find("Things");
        if (null != things)
        {
            for (int index = 0; index < things.transform.childCount; index++)
            {
                GameObject thingTransform = things.transform.GetChild(index).gameObject;
                if ("SORTED" == thingTransform.name)
                {
                    for (int indexChild = 0; indexChild < thingTransform.transform.childCount; indexChild++)
                    {
                        yield return thingTransform.transform.GetChild(indexChild).gameObject;
                    }
                    //---
                    continue;
                }
                yield return thingTransform;
            }
        }
        yield break;
    }

    /// <summary>
    /// The order matters: actions get their defaults before SceneObjectInitialize, and the
    /// controller is chosen before players are placed. State is imported before SceneObjectSetup,
    /// and the start scenarios run last, after both.
    /// </summary>
    public void Initialize()
    {
        //---Загружаем коллекцию контроллекров
        playerObjects = FindObjectsOfType<ControllerObject>();
        zoomObjects = FindObjectsOfType<SceneZoom>();
        mapLocation = FindObjectOfType<SceneMap>();
        dialogs = new Dialogs();
        if (mapLocation == null)
        {
            Debug.LogErrorFormat("Object reference not set {0} the object {1}", "MapLocation", "Location");
        }
        //---Загружаем параметры фона
        mapLocation.Initialize();

        //---Настройки текущей локации из классификатора
        Delineation _delineation = new Delineation();
        _delineation.LoadList("AllLocations");
        _delineation.Load(this.GetLocationName());
        DefaultScenario = _delineation.GetDefaultScenario();
        //---
        ScenarioStart = _delineation.GetListStartScenarios();
        dialogs.DialogItems = _delineation.GetDialogs();

        //---Занесем все объекты на сцене в коллекцию
        zoneColliderObjects = new List<SceneObject>();
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (so != null)
            {
                // Gives every scene object its default actions from Delineation before any object
                // initialises.
                _delineation.SetDefault(so.actions, so.name);
                if (so.zoneCollider != null)
                {
                    if (so.enabled)
                    {
                        zoneColliderObjects.Add(so);
                    }
                }
            }
        }

        // An object joins the first set whose first member has an equal sortingSet, and a new set
        // is opened otherwise; only SceneObjects directly under SORTED take part.
        sortSets = new List<SortSet>();
        GameObject things = GameObject.Find("Things");
        if (null != things)
        {
            for (int index = 0; index < things.transform.childCount; index++)
            {
                GameObject thingTransform = things.transform.GetChild(index).gameObject;
                //---Работаем с предметами сортируемыми по Z-координате
                if ("SORTED" == thingTransform.name)
                {
                    for (int indexChild = 0; indexChild < thingTransform.transform.childCount; indexChild++)
                    {
                        SceneObject sce = thingTransform.transform.GetChild(indexChild).gameObject.GetComponent<SceneObject>();
                        if (null != sce)
                        {
                            SortSet found = null;
                            foreach (SortSet set in sortSets)
                            {
                                if (sce.sortingSet == set.objects[0].sortingSet)
                                {
                                    found = set;
                                    break;
                                }
                            }
                            if (found == null)
                            {
                                sortSets.Add(new SortSet());
                                found = sortSets.Last();
                                found.objects = new List<SceneObject>();
                            }
                            found.objects.Add(sce);
                        }
                    }
                }
            }
        }
        //---Теперь запускаем инициализаторы каждого объекта
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (so != null)
            {
                so.SceneObjectInitialize();
            }
        }
        //---
        ApplyInterface();
        //---Назначаем Контроллер
        SetupActiveController();

        //---Указываем начальное положение при запуске игры
        SceneObject scene = null;
        // When the previous location name matches Location, the entry point is the transition
        // named TRANSITION_ plus its suffix; with several matches the last one found is kept.
        string previous = Main.instance.GetPreviousLocationName();
        if (Utils.CompareN(previous, "Location"))
        {
            string nameTransition = "TRANSITION_" + previous.Substring("Location".Length);
            foreach (GameObject curr in this)
            {
                SceneObject so = curr.GetComponent<TransitionSceneObject>();
                if (so != null)
                {
                    if (curr.name == nameTransition)
                    {
                        scene = so;
                    }
                }
            }
        }
        // With no matching transition, the first TransitionSceneObject in enumeration order is
        // used.
        if (null == scene)
        {
            foreach (GameObject curr in this)
            {
                SceneObject so = curr.GetComponent<TransitionSceneObject>();
                if (so != null)
                {
                    scene = so;
                    break;
                }
            }
        }
        if (null != scene)
        {
            TransitionSceneObject trans = scene.GetComponent<TransitionSceneObject>();
            // Every controller is placed at the transition's locator, raised by twice its own
            // z-order bias.
            foreach (ControllerObject curr in playerObjects)
            {
                if (trans == null)
                {
                    curr.SetPos(new Vector2(scene.transform.localPosition.x, scene.transform.localPosition.y + curr.GetZOrderBias() * 2));
                }
                else
                {
                    curr.SetPos(new Vector2(trans.getLocatorPos().x, trans.getLocatorPos().y + curr.GetZOrderBias() * 2));
                }
            }
        }

        if (activeController != null)
        {
            if ((activeController.name == "petka") || (activeController.name == "anka"))
            {
                if (activeController.IsActive())
                {
                    oldPosition = activeController.GetBottomPos();
                }
            }
        }

        //--Сохраняем предыдущие сценарии
        string allScenario = string.Empty;
        if (Main.instance.storedEndScenario != null)
        {
            allScenario += "\r\n" + Main.instance.storedEndScenario;
        }
        Main.instance.storedEndScenario = _delineation.GetEndScenario();

        if (!Main.instance.StatesFindCompletelyStoredLocationState(null))
        {
            if ((ScenarioStart != null) && (ScenarioStart.Count >= 1))
            {
                allScenario += "\r\n" + ScenarioStart[0];
            }
        }
        allScenario += "\r\n" + DefaultScenario;
        //---Загружаем состояние локации
        Main.instance.StatesImportScene();
        //---Вызываем после загрузки состояния меняем интерфейс на детский если выбран
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (so != null)
            {
                so.SceneObjectSetup();
            }
        }
        //---
        if (Main.instance.StartScenarios())
        {
            PlayScenario(allScenario);
        }
    }

    /// <summary>
    /// TRANSITION_ objects have their renderers shown only with the kiddy interface and hidden for
    /// any other.
    /// </summary>
    public void ApplyInterface()
    {
        //---Проверяем интерфейс и если он детский то переключаем
        UIInterfaceType t = Main.instance.SettingsGetInterface();
        bool imageShow = UIInterfaceType.kiddy == t;
        foreach (GameObject curr in this)
        {
            if (Utils.CompareN(curr.name, "TRANSITION_"))
            {
                Renderer r = curr.GetComponent<Renderer>();
                if (null != r)
                {
                    r.enabled = imageShow;
                }
            }
        }
    }

    /// <summary>
    /// Only objects collected in Initialize are considered, and of those only the ones enabled now.
    /// </summary>
    public List<PolygonCollider2D> GetZoneColliders()
    {
        //===Загружаем зоны
        List<PolygonCollider2D> zoneColliders = new List<PolygonCollider2D>();
        for (int firstIndex = 0; firstIndex < zoneColliderObjects.Count(); firstIndex++)
        {
            if (zoneColliderObjects[firstIndex].enabled)
            {
                zoneColliders.Add(zoneColliderObjects[firstIndex].zoneCollider);
            }
        }
        return zoneColliders;
    }

    private SceneObject[] GetSceneObjects()
    {
        List<SceneObject> sceneObjects = new List<SceneObject>();
        foreach (GameObject curr in this)
        {
            SceneObject sc = curr.GetComponent<SceneObject>();
            if (sc != null)
            {
                sceneObjects.Add(sc);
            }
        }
        return sceneObjects.ToArray();
    }

    /// <summary>
    /// Uses the object's own Renderer. A controller without one uses its model child instead, and 0
    /// is returned when no renderer is found.
    /// </summary>
    private int GetOrder(SortSet set, int n)
    {
        Renderer render = set.objects[n].GetComponent<Renderer>();
        if (render == null)
        {
            if (set.objects[n].GetComponent<ControllerObject>() != null)
            {
                render = set.objects[n].GetObject<Renderer>("model");
            }
        }
        if (null != render)
        {
            return render.sortingOrder;
        }
        return 0;
    }
    /// <summary>
    /// Does nothing when GetOrder would have found no renderer.
    /// </summary>
    private void SetOrder(SortSet set, int n, int order)
    {
        Renderer render = set.objects[n].GetComponent<Renderer>();
        if (render == null)
        {
            if (set.objects[n].GetComponent<ControllerObject>() != null)
            {
                render = set.objects[n].GetObject<Renderer>("model");
            }
        }
        if (null != render)
        {
            render.sortingOrder = order;
        }
    }

    /// <summary>
    /// Depth as a rounded int: z = -0.123 gives floor(0.5 + 12.3) = 12. SetDepth writes back z =
    /// -0.12, so object depths move in steps of 0.01.
    /// </summary>
    private int GetDepth(SortSet set, int n)
    {
        return (int)Mathf.Floor(0.5f + set.objects[n].transform.position.z * -100);
    }
    private void SetDepth(SortSet set, int n, int z)
    {
        Vector3 pos = set.objects[n].transform.position;
        pos.z = z * -0.01f;
        set.objects[n].transform.position = pos;
    }

    /// <summary>
    /// First a selection sort puts each set in order of bottom y plus z-order bias, highest first.
    /// Only if that moved something does a second pass hand out the set's existing sorting orders
    /// and depths in ascending order along the list. For A at y=2 with order 5 and B at y=1 with
    /// order 3, A gets 3 and B gets 5, so the lower object draws on top. A set whose list already
    /// matches the y order keeps its current orders.
    /// </summary>
    private void ZOrderUpdate()
    {
        foreach (SortSet set in sortSets)
        {
            bool exchange = false;
            for (int i = 0; i + 1 < set.objects.Count(); i++)
            {
                int j = i;
                for (int t = (i + 1); t < set.objects.Count(); t++)
                {
                    if ((set.objects[t].GetBottomPos().y + set.objects[t].GetZOrderBias()) > (set.objects[j].GetBottomPos().y + set.objects[j].GetZOrderBias()))
                    {
                        j = t;
                    }
                }
                if (j != i)
                {
                    SceneObject temp = set.objects[j];
                    set.objects[j] = set.objects[i];
                    set.objects[i] = temp;
                    exchange = true;
                }
            }
            if (!exchange)
            {
                continue;
            }
            //---
            for (int i = 0; i + 1 < set.objects.Count(); i++)
            {
                int j = i;
                for (int t = (i + 1); t < set.objects.Count(); t++)
                {
                    if (GetOrder(set, t) < GetOrder(set, j))
                    {
                        j = t;
                    }
                }
                // Order and depth are swapped together, so each object's renderer order and z stay
                // paired.
                if (j != i)
                {
                    int jOrder = GetOrder(set, j);
                    int iOrder = GetOrder(set, i);
                    SetOrder(set, j, iOrder);
                    SetOrder(set, i, jOrder);
                    //---
                    int jDepth = GetDepth(set, j);
                    int iDepth = GetDepth(set, i);
                    SetDepth(set, j, iDepth);
                    SetDepth(set, i, jDepth);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first controller whose name hash equals objectId; a miss is logged and returns
    /// null.
    /// </summary>
    private ControllerObject FindController(int objectId)
    {
        foreach (ControllerObject curr in playerObjects)
        {
            if (objectId == curr.name.GetHashCode())
            {
                return curr;
            }
        }
        Debug.LogFormat("Controller not found id {0}", objectId);
        return null;
    }

    /// <summary>
    /// Returns the first match in enumeration order, inactive objects included, or null.
    /// </summary>
    public SceneObject FindSceneObject(int objectId)
    {
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (so != null)
            {
                if (objectId == so.name.GetHashCode())
                {
                    return so;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Counts first and then fills an array of that exact size; returns null, not an empty array,
    /// when nothing matches.
    /// </summary>
    public SceneObject[] FindSceneObjects(int objectId)
    {
        int count = 0;
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (so != null)
            {
                if (objectId == so.name.GetHashCode())
                {
                    count++;
                }
            }
        }
        if (count > 0)
        {
            SceneObject[] found = new SceneObject[count];
            int index = 0;
            foreach (GameObject curr in this)
            {
                SceneObject so = curr.GetComponent<SceneObject>();
                if (so != null)
                {
                    if (objectId == so.name.GetHashCode())
                    {
                        found[index++] = so;
                    }
                }
            }
            return found;
        }
        return null;
    }

    /// <summary>
    /// Objects in the scene take priority over inventory items with the same id.
    /// </summary>
    private SceneObjectActions FindActions(int objectId)
    {
        SceneObject so = FindSceneObject(objectId);
        if (null != so)
        {
            return so.actions;
        }
        InventoryObject inventor = Main.instance.InventoryFind(objectId);
        if (inventor != null)
        {
            return inventor.actions;
        }
        return null;
    }

    /// <summary>
    /// The quick test returns the first overlapping collider whose game object is itself
    /// enumerated, through its SceneObject. The extended test accepts points up to 0.15 outside a
    /// polygon and picks the closest object.
    /// </summary>
    public SceneObject TraceScene(Vector2 pointInWorldSpace, bool extendedTest)
    {
        //---Базовый Трейс если нужно быстро и точно
        if (!extendedTest)
        {
            // OverlapPointAll takes a 2D point, so the z of 20 is dropped.
            Vector3 pointInCameraSpace = new Vector3(pointInWorldSpace.x, pointInWorldSpace.y, 20.0f);
            Collider2D[] collides = Physics2D.OverlapPointAll(pointInCameraSpace);
            foreach (Collider2D collide in collides)
            {
                foreach (GameObject curr in this)
                {
                    if (collide.gameObject == curr)
                    {
                        return curr.GetComponent<SceneObject>();
                    }
                }
            }
            return null;
        }
        //---Трейс позволяет получить более гибкую реакцию для курсора
        float minDist = 0.0f;
        SceneObject resultObject = null;
        foreach (GameObject curr in this)
        {
            if (!curr.activeSelf)
            {
                continue;
            }
            PolygonCollider2D c = curr.GetComponent<PolygonCollider2D>();
            if (null == c)
            {
                continue;
            }
            SceneObject sceneObject = curr.GetComponent<SceneObject>();
            if (null == sceneObject)
            {
                continue;
            }
            //---
            if ((pointInWorldSpace.x + 0.15f < c.bounds.min.x) || (pointInWorldSpace.x > c.bounds.max.x + 0.15f) || (pointInWorldSpace.y + 0.15f < c.bounds.min.y) || (pointInWorldSpace.y > c.bounds.max.y + 0.15f))
            {
                continue;
            }
            float dist = -1.0f;
            if (c.OverlapPoint(pointInWorldSpace))
            {
                dist = 0.0f;
            }
            else
            {
                //===
                Vector2 pointInLocalSpace = sceneObject.transform.InverseTransformPoint(new Vector3(pointInWorldSpace.x, pointInWorldSpace.y, 0.0f));
                // Outside the polygon, the distance is the smallest one, in the object's local
                // space, from the point to any edge of any path, keeping only edges closer than
                // 0.15 (0.0225 squared).
                for (int p = 0; p < c.pathCount; p++)
                {
                    Vector2[] points = c.GetPath(p);
                    if ((points != null) && (points.Length > 0))
                    {
                        for (int i = 0; i < points.Length; i++)
                        {
                            Vector2 point = Utils.PointToSegmentProject2(pointInLocalSpace, points[i], points[(i + 1) % points.Length]);
                            Vector2 temp = point - pointInLocalSpace;
                            float distDist = temp.sqrMagnitude;
                            if (distDist > (0.15f * 0.15f))
                            {
                                continue;
                            }
                            if ((dist < 0.0f) || (distDist < (dist * dist)))
                            {
                                dist = (float)(System.Math.Sqrt(distDist));
                            }
                        }
                    }
                }
            }
            if (dist < 0.0f)
            {
                continue;
            }
            // The z tie-break gives a candidate with smaller z a 0.15 head start and one with
            // larger z a 0.15 handicap. A nearer candidate at distance 0.2 beats a best of 0.1
            // (0.2 - 0.15 < 0.1); a farther one at distance 0 does not (0 + 0.15 > 0.1). minDist
            // keeps the raw distance.
            float distLoc = 0.0f;
            if (null != resultObject)
            {
                if (sceneObject.transform.position.z < resultObject.transform.position.z)
                {
                    distLoc = -0.15f;
                }
                if (sceneObject.transform.position.z > resultObject.transform.position.z)
                {
                    distLoc = 0.15f;
                }
            }
            if (null == resultObject || (minDist > dist + distLoc))
            {
                resultObject = sceneObject;
                minDist = dist;
            }
        }
        return resultObject;
    }

    /// <summary>
    /// Adds the name only if it is not already in the list.
    /// </summary>
    void AddAction(string objectName, ref List<string> strings)
    {
        foreach (string curr in strings)
        {
            if (curr == objectName)
            {
                return;
            }
        }
        strings.Add(objectName);
    }

    /// <summary>
    /// Creates the list when null, then adds a verb for each action that has a scenario. Item
    /// targets are added when they are vasly or are in the inventory; nothing is added for a name
    /// with no actions.
    /// </summary>
    public void GatherActions(string objectName, ref List<string> strings)
    {
        if (strings == null)
        {
            strings = new List<string>();
        }
        SceneObjectActions act = FindActions(objectName.GetHashCode());
        if (null == act)
        {
            return;
        }
        if (act.GetScenarioString(Action.toWatch, false) != null)
        {
            AddAction("watch", ref strings);
        }
        if (act.GetScenarioString(Action.toSpeak, false) != null)
        {
            AddAction("speak", ref strings);
        }
        if (act.GetScenarioString(Action.toUse, false) != null)
        {
            AddAction("use", ref strings);
        }
        if (act.GetScenarioString(Action.toTake, false) != null)
        {
            AddAction("take", ref strings);
        }
        if (act.GetScenarioString(Action.toWalk, false) != null)
        {
            AddAction("move", ref strings);
        }
        if (act.toObjectString != null)
        {
            for (int curr = 0; curr < act.toObjectString.Count; curr++)
            {
                if (("vasly" == act.toObjectString[curr].name) || (Main.instance.InventoryFind(act.toObjectString[curr].name.GetHashCode()) != null))
                {
                    AddAction(act.toObjectString[curr].name, ref strings);
                }
            }
        }
    }

    /// <summary>
    /// Picks a scenario in priority order: the object's scenario for this item, the object's
    /// scenario for this action, the item's default scenario, the active controller's default for
    /// the action, and finally a generated one. Every controller is stopped as soon as any scenario
    /// is found.
    /// </summary>
    public bool ExecuteScenario(Action currentAction, string objectName, string itemName = null)
    {
        if (null == objectName)
        {
            return false;
        }
        //---Выбираем сценарий через события
        SceneObjectActions act = FindActions(objectName.GetHashCode());
        if (null == act)
        {
            return false;
        }
        SceneObjectActions actItem = null;
        if (!string.IsNullOrEmpty(itemName))
        {
            actItem = FindActions(itemName.GetHashCode());
        }
        string playScenario = act.GetScenarioToObjectString(itemName);
        if (null == playScenario)
        {
            playScenario = act.GetScenarioString(currentAction, true);
        }
        if ((null == playScenario) && (actItem != null))
        {
            playScenario = actItem.GetScenarioString(Action.defaultScenarios, true);
        }
        if ((null == playScenario) && (null != activeController))
        {
            playScenario = activeController.defaultActions.GetScenarioString(currentAction, true);
        }
        if (null == playScenario)
        {
            playScenario = GenerateScenario(currentAction, objectName);
        }
        //---Останавливаем принудительно контроллеры если запущен какой-либо сценарий
        if (null != playScenario)
        {
            foreach (ControllerObject curr in playerObjects)
            {
                curr.Stop(false);
            }
        }
        return PlayScenario(playScenario);
    }
    //---

    string GenerateScenario(Action currentAction, string objectName)
    {
        if (currentAction != Action.toWalk)
        {
            return null;
        }
        if (Utils.CompareN(objectName, "TRANSITION_"))
        {
            string loc = objectName.Remove(0, "TRANSITION_".Length);
            if (null != activeController)
            {
                if ("petka" == activeController.name)
                {
                    return string.Format("abortOnClick\r\nmove vasly TRANSITION_{0}\r\nwaitMove petka TRANSITION_{0}\r\nsaveAndLoadScene Location{0}", loc);
                }
                else
                {
                    return string.Format("abortOnClick\r\nwaitMove {0} TRANSITION_{1}\r\nsaveAndLoadScene Location{1}", activeController.name, loc);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When loading fails, false is returned and the status is unchanged. On success, focus is
    /// cleared, the cursor hidden and the status stays RUN_SCENARIO until OnEndScenario.
    /// </summary>
    bool PlayScenario(string playScenario)
    {
        if (null == playScenario)
        {
            return false;
        }
        if (!Main.scenario.Load(playScenario))
        {
            return false;
        }
        Main.ui.SetFocusedObject(null, null);
        //---Скрытие курсора
        Main.ui.SetShowCursor(false);
        //---Включили сцену сценария
        statusScene = Status.RUN_SCENARIO;
        return true;
    }

    public bool IsPlayScenario()
    {
        return Status.RUN_SCENARIO == statusScene;
    }

    /// <summary>
    /// Finds the clip whose name hashes to id; null when there is no clip array or no match.
    /// </summary>
    public AudioClip FindScenarioClip(int id)
    {
        if (ScenarioClips != null)
        {
            foreach (AudioClip curr in ScenarioClips)
            {
                if (id == curr.name.GetHashCode())
                {
                    return curr;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Appends four ints per scene object to the caller's list without clearing it: name hash, 1 or
    /// 0 for active, and the animation id and frame, or 0 and 0 when the object is not animated.
    /// </summary>
    public void Export(ref List<int> sceneObjects)
    {
        foreach (GameObject curr in this)
        {
            SceneObject so = curr.GetComponent<SceneObject>();
            if (null == so)
            {
                continue;
            }

            sceneObjects.Add(so.name.GetHashCode());
            sceneObjects.Add(so.gameObject.activeSelf ? 1 : 0);
            //---
            BaseAnimatedSceneObject baso = curr.GetComponent<BaseAnimatedSceneObject>();
            if (null == baso)
            {
                sceneObjects.Add(0);
                sceneObjects.Add(0);
            }
            else
            {
                int animationId = 0;
                int animationFrame = 0;
                baso.ExportAnimation(ref animationId, ref animationFrame);
                sceneObjects.Add(animationId);
                sceneObjects.Add(animationFrame);
            }
        }
    }

    /// <summary>
    /// The bound (Count + 1) - 4 reads only complete groups of four: with 9 ints, n takes 0 and 4
    /// and the last int is ignored. Lookup covers inactive objects too, so they can be switched
    /// back on.
    /// </summary>
    public void Import(List<int> sceneObjects)
    {
        for (int n = 0; n < (sceneObjects.Count + 1) - 4; n += 4)
        {
            SceneObject so = FindSceneObject(sceneObjects[n + 0]);
            if (null != so)
            {
                // -1 leaves the active flag as it is, and an animation id of 0 leaves the
                // animation untouched.
                if (sceneObjects[n + 1] != -1)
                {
                    so.gameObject.SetActive(0 == sceneObjects[n + 1] ? false : true);
                }
                //---
                BaseAnimatedSceneObject baso = so.gameObject.GetComponent<BaseAnimatedSceneObject>();
                if (null != baso)
                {
                    if (sceneObjects[n + 2] != 0)
                    {
                        baso.ImportAnimation(sceneObjects[n + 2], sceneObjects[n + 3]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets every AudioSource on the enumerated objects themselves, not on their children, to the
    /// volume from the settings.
    /// </summary>
    public void ApplyVolume()
    {
        foreach (GameObject curr in this)
        {
            AudioSource[] sources = curr.GetComponents<AudioSource>();
            if (sources != null)
            {
                foreach (AudioSource source in sources)
                {
                    source.volume = Main.instance.SettingsGetVolume();
                }
            }
        }
    }

    /// <summary>
    /// Does nothing before Initialize has filled playerObjects.
    /// </summary>
    public void StopAllConstrollers()
    {
        if (null == playerObjects)
        {
            return;
        }
        foreach (ControllerObject curr in playerObjects)
        {
            curr.Stop(false);
        }
    }
}
