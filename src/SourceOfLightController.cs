/*
 * Casts a light ray from a fixed origin along dir, turned by the object's rotation, and draws a
 * two-point line to the first hit. The hit object receives the reflected ray. A MirrorController
 * is registered, updated or released as a parent. A KeyLightController is switched on or off with
 * this beam's color. illuminatedObj records the current target, so a change of target releases the
 * old one before the new one is claimed.
 */
using UnityEngine;
using Fireboy;

public class SourceOfLightController : MonoBehaviour
{
    [SerializeField]
    private GameObject illuminatedObj;
    [SerializeField]
    private Material myLightMaterial;
    
    [SerializeField]
    private LineRenderer lights;

    [SerializeField]
    private Vector2 dir;
    private Vector2 point;

    [SerializeField]
    private LineRendererColor lineRenderColor;


    private LayerMask layerCollision;

    private void Awake()
    {
        // The origin is fixed at Awake, so later moves keep the old origin while rotation still
        // changes the direction.
        point = transform.position;
        lights.material = myLightMaterial;
        // The ray passes through the BorderMirror and Default layers and can hit every other
        // layer.
        layerCollision = ~LayerMask.GetMask("BorderMirror");
        layerCollision = layerCollision & ~LayerMask.GetMask("Default");
    }
    // Update is called once per frame
    void Update()
    {
        Vector2 newDir = transform.TransformDirection(dir);

        RaycastHit2D hit = Physics2D.Raycast(point, newDir, Mathf.Infinity, layerCollision);

        if (hit.collider != null) {
            Vector3[] posLights = new Vector3[2];

            posLights[0] = point;
            posLights[1] = hit.point;

            lights.positionCount = 2;
            lights.SetPositions(posLights);


            Vector2 reflectDir = Vector2.Reflect(newDir, hit.normal);

            GameObject newIlluminatedObj = hit.collider.gameObject;

            if (newIlluminatedObj != illuminatedObj) {
                RemoveIllumination();
                // The next start point is pushed 1/15 unit along the reflection, so the mirror's
                // cast begins off the surface.
                AddIllumination(newIlluminatedObj, hit.point + reflectDir.normalized / 15f, reflectDir);
            } else {
                UpdateIllumination(newIlluminatedObj, hit.point + reflectDir.normalized / 15f, reflectDir);
            }
        } else {
            RemoveIllumination();
        }
      

    }
 
    private void AddIllumination(GameObject newIlluminatedObj, Vector2 pos, Vector2 dir)
    {
        illuminatedObj = newIlluminatedObj;

        MirrorController mirror = newIlluminatedObj.GetComponent<MirrorController>();

        // A mirror takes precedence when an object has both components.
        if (mirror != null) {
            mirror.AddParent(this.gameObject, pos, dir, myLightMaterial, lineRenderColor);
        } else {
            KeyLightController keyCtrl = newIlluminatedObj.GetComponent<KeyLightController>();
            if (keyCtrl != null) {
                keyCtrl.SetBeAchieve(true, lineRenderColor);
            }
        }
    }

    private void UpdateIllumination(GameObject newIlluminatedObj, Vector2 pos, Vector2 dir)
    {
        MirrorController mirror = newIlluminatedObj.GetComponent<MirrorController>();

        if (mirror != null) {
            mirror.UpdateParent(this.gameObject, pos, dir);
        } else {
            KeyLightController keyCtrl = newIlluminatedObj.GetComponent<KeyLightController>();
            if (keyCtrl != null) {
                keyCtrl.SetBeAchieve(true, lineRenderColor);
            }
        }
    }

    private void RemoveIllumination()
    {
        // With no target this does nothing, so repeated misses are harmless.
        if (illuminatedObj == null) {
            return;
        }

        MirrorController mirror = illuminatedObj.GetComponent<MirrorController>();

        if (mirror != null) {
            // The mirror identifies this source by its instance ID.
            mirror.RemoveParent(this.gameObject.GetInstanceID());
        } else {
            KeyLightController keyCtrl = illuminatedObj.GetComponent<KeyLightController>();
            if (keyCtrl != null) {
                keyCtrl.SetBeAchieve(false, lineRenderColor);
            }
        }

        illuminatedObj = null;
    }
}
