/*
 * Traces light beams between mirrors. Each mirror keeps one LightData per incoming beam, keyed by
 * the instance ID of the object the beam came from and by its color, and draws a pooled line from
 * the beam's start to what it hits. AddParent builds a chain by recursing into the mirror that was
 * hit, UpdateParent re-casts and either follows or rebuilds the chain, and RemoveParent tears it
 * down. The last link of a chain can turn a KeyLightController on or off.
 */
using Fireboy;
using System.Collections.Generic;
using UnityEngine;

public class MirrorController : MonoBehaviour
{
    [SerializeField][Tooltip("use for switch object to control")] string id;
    public List<LightData> lights;
    [SerializeField] LineRenderer lightPrefab;
    LayerMask layerCollision;

    private void Awake()
    {
        // Rays ignore the BorderMirror and Default layers; every method below casts with this
        // mask, so it depends on Awake having run.
        layerCollision = ~LayerMask.GetMask("BorderMirror");
        layerCollision &= ~LayerMask.GetMask("Default");
    }
    /// <summary>
    /// Starts a beam at startPos along dir, coming from parent. A parent and color pair that is
    /// already recorded stops here, so no second chain is added for the same source. A miss, or a
    /// hit on the parent itself, records nothing.
    /// </summary>
    public void AddParent(GameObject parent, Vector2 startPos, Vector2 dir, Material material, LineRendererColor lineRenderColor)
    {
        RaycastHit2D hit = Physics2D.Raycast(startPos, dir, Mathf.Infinity, layerCollision);
        for (int i = 0; i < lights.Count; i++)
        {
            if (parent.GetInstanceID() == lights[i].parentID && lineRenderColor == lights[i].lineRenderColor)
            {
                return;
            }
        }
        if (hit.collider != null && hit.collider.gameObject.GetInstanceID() != parent.GetInstanceID())
        {
            Vector3[] points = new Vector3[2];
            points[0] = startPos;
            points[1] = hit.point;
            // Lines come from the shared ContentMgr pool under the key lineRender and go back to
            // it in RemoveParent.
            LineRenderer line = ContentMgr.Instance.GetItem<LineRenderer>("lineRender");
            line.positionCount = 2;
            line.SetPositions(points);
            line.material = material;
            LightData lightData = new LightData(parent.GetInstanceID(), hit.collider.gameObject, line, lineRenderColor);
            lights.Add(lightData);
            MirrorController mirc = hit.collider.gameObject.GetComponent<MirrorController>();
            KeyLightController keyl = hit.collider.gameObject.GetComponent<KeyLightController>();
            if (mirc != null)
            {
                Vector2 refDir = Vector2.Reflect(dir, hit.normal);
                // The next ray starts a fifteenth of a unit, about 0.067, along the reflected
                // direction, so it does not begin on the surface of the mirror just hit. This
                // mirror becomes that mirror's parent.
                mirc.AddParent(gameObject, hit.point + ((Vector2)Vector3.Normalize(refDir)) / 15, refDir, material, lineRenderColor);
            }
            else if (keyl != null)
            {
                keyl.SetBeAchieve(true, lineRenderColor);
            }
        }
    }
    /// <summary>
    /// Re-casts the beam only for the first entry from parent, whatever its color. If the same
    /// object is hit, the line is redrawn and the update passes down the chain. If a different
    /// object is hit, the old chain is removed and a new one is started. A miss leaves the entry
    /// and its line as they were.
    /// </summary>
    public void UpdateParent(GameObject parent, Vector2 startPos, Vector2 dir)
    {
        for (int i = 0; i < lights.Count; i++)
        {
            if (parent.GetInstanceID() == lights[i].parentID)
            {
                RaycastHit2D hit = Physics2D.Raycast(startPos, dir, Mathf.Infinity, layerCollision);
                if (hit.collider != null)
                {
                    if (hit.collider.gameObject.GetInstanceID() == lights[i].child.GetInstanceID())
                    {
                        LineRenderer line = lights[i].line;
                        Vector3[] points = new Vector3[2];
                        points[0] = startPos;
                        points[1] = hit.point;
                        line.positionCount = 2;
                        line.SetPositions(points);
                        Vector2 refDir = Vector2.Reflect(dir, hit.normal);
                        MirrorController mirc = lights[i].child.GetComponent<MirrorController>();
                        KeyLightController keyl = lights[i].child.GetComponent<KeyLightController>();
                        if (mirc != null)
                        {
                            mirc.UpdateParent(gameObject, hit.point + ((Vector2)Vector3.Normalize(refDir)) / 15, refDir);
                        }
                        else if (keyl != null)
                        {
                            keyl.SetBeAchieve(true, lights[i].lineRenderColor);
                        }
                    }
                    else
                    {
                        // Target changed: move the line's end to the new hit, tear down the old
                        // child's chain, then start a fresh chain on the new target with the same
                        // material and color.
                        lights[i].line.SetPositions(new Vector3[] { startPos, hit.point });
                        MirrorController mirc = lights[i].child.GetComponent<MirrorController>();
                        KeyLightController keyl = lights[i].child.GetComponent<KeyLightController>();
                        if (mirc != null)
                        {
                            mirc.RemoveParent(gameObject.GetInstanceID());
                        }
                        else if (keyl != null)
                        {
                            keyl.SetBeAchieve(false, lights[i].lineRenderColor);
                        }
                        MirrorController newMirc = hit.collider.gameObject.GetComponent<MirrorController>();
                        KeyLightController newKeyl = hit.collider.gameObject.GetComponent<KeyLightController>();
                        if (newMirc != null)
                        {
                            Vector2 refDir = Vector2.Reflect(dir, hit.normal);
                            newMirc.AddParent(gameObject, hit.point + ((Vector2)Vector3.Normalize(refDir)) / 15, refDir, lights[i].line.material, lights[i].lineRenderColor);
                        }
                        else if (newKeyl != null)
                        {
                            newKeyl.SetBeAchieve(true, lights[i].lineRenderColor);
                        }
                    }
                    // The child is recorded after either branch, so the next update compares
                    // against the object hit now.
                    lights[i].child = hit.collider.gameObject;
                }
                break;
            }
        }
    }
    /// <summary>
    /// Removes only the first entry from this parent, after clearing everything downstream. A child
    /// mirror drops its own entry from this mirror, which recurses further down the chain, and a
    /// key light is turned off. The line then returns to the pool.
    /// </summary>
    public void RemoveParent(int parentID)
    {
        for (int i = 0; i < lights.Count; i++)
        {
            if (lights[i].parentID == parentID)
            {
                MirrorController mirc = lights[i].child.GetComponent<MirrorController>();
                KeyLightController keyl = lights[i].child.GetComponent<KeyLightController>();
                if (mirc != null)
                {
                    mirc.RemoveParent(gameObject.GetInstanceID());
                }
                else if (keyl != null)
                {
                    keyl.SetBeAchieve(false, lights[i].lineRenderColor);
                }
                ContentMgr.Instance.Despaw(lights[i].line.gameObject, 0f);
                lights.RemoveAt(i);
                break;
            }
        }
    }
}
/// <summary>
/// Holds one incoming beam: parentID is the instance ID of the source object, child is what the
/// beam currently hits, and line is the segment drawn to it. The class is serializable so the
/// public lights list shows in the inspector.
/// </summary>
[System.Serializable]
public class LightData
{
    public int parentID;
    public GameObject child;
    public LineRenderer line;
    public LineRendererColor lineRenderColor;
    public LightData(int parentID, GameObject child, LineRenderer line, LineRendererColor lineRenderColor)
    {
        this.parentID = parentID;
        this.child = child;
        this.line = line;
        this.lineRenderColor = lineRenderColor;
    }
}
