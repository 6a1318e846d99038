/*
 * Pushes each rigidbody inside this trigger along a local direction, on entry and on every stay
 * callback, but only while IsOn equals isNormal; assigning IsOn shows or hides the wind and fan
 * objects under that same test.
 */
using Fireboy;
using UnityEngine;

public class FanController : MonoBehaviour
{
    [SerializeField] string id;
    [SerializeField] Vector2 dir;
    [SerializeField] float forceX, forceY;
    [SerializeField] GameObject wind, fan;
    [SerializeField] bool isOn = true, isNormal = true;
    public bool IsOn { 
        get => isOn;
        set
        {
            isOn = value;
            wind.SetActive(isNormal == value);
            fan.SetActive(isNormal == value);
        }
    }

    public string Id { get => id; set => id = value; }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isNormal == IsOn) AddForce(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (isNormal == IsOn) AddForce(collision);
    }

    private void AddForce(Collider2D collision)
    {
        var rigid = collision.gameObject.GetComponent<Rigidbody2D>();
        if(rigid != null)
        {
            Vector2 direction = transform.TransformDirection(dir);
            float y = forceY * Time.deltaTime;
            // Vector2 times Vector2 multiplies component-wise: with dir (0,1) unchanged by the
            // transform, forceY 500 and deltaTime 0.02, the push is (0, 10); forceX is not scaled
            // by deltaTime.
            rigid.AddForce(direction * new Vector2(forceX, y));
        }
    }
}
