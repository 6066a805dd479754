/*
 * An inventory slot button that treats a press held for under a second as repeated clicks and,
 * once held past a second, drags its child image with the mouse. On left-button release it casts a
 * ray from the mouse, prints the name of the closest hit within 10 units, and snaps the image back
 * to the position recorded at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : Button {
    /// <summary>
    /// Seconds the current press has lasted; it is reset to zero only when the slot is neither
    /// pressed nor being dragged.
    /// </summary>
    float time = 0;
    bool dragging = false;
    Image image;
    bool swap = false;
    Vector3 originPos;

	// Use this for initialization
	void Start () {
        image = transform.FindChild("Image").GetComponent<Image>();
        originPos = image.rectTransform.position;
	}
	
	// Update is called once per frame
	void Update () {
        if (IsPressed() || dragging)
        {
            // Under one second, onClick fires every frame, so at 60 fps a press invokes it roughly
            // 60 times before dragging begins.
            if (time < 1)
            {
                onClick.Invoke();
                time += Time.deltaTime;
            }
            else
            {
                // The dragging flag keeps this branch running even when the pointer leaves the
                // button and IsPressed turns false.
                dragging = true;

                image.rectTransform.position = Input.mousePosition;

                if (Input.GetMouseButtonUp(0))
                {
                    dragging = false;
                    Transform closestHit;
                    Vector3 hitPoint;
                    for (int i = 0; i < 14; i++)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        closestHit = FindClosestHitObject(ray, out hitPoint, 10);
                        if (closestHit != null)
                        {
                            print(closestHit.name);
                            break;
                        }
                    }

                    image.rectTransform.position = originPos;
                    

                    
                }
            }
        }
        else
            time = 0;
	}


    /// <summary>
    /// Returns the nearest hit transform other than this slot whose distance is at most dist, or
    /// null, with hitPoint left at zero when nothing qualifies; for hits at 12 and 4 with dist 10,
    /// the one at 4 is returned.
    /// </summary>
    Transform FindClosestHitObject(Ray ray, out Vector3 hitPoint, int dist)
    {
        RaycastHit[] hits = Physics.RaycastAll(ray);

        Transform closestHit = null;
        float distance = 0;
        hitPoint = Vector3.zero;

        foreach (RaycastHit hit in hits)
        {
            if (hit.transform != this.transform && (closestHit == null || hit.distance < distance))
            {
                if (hit.distance <= dist)
                {
                    // We have hit something that is:
                    // a) the first thing we have hit (that isn't this object), OR
                    // b) closer than the previous closest hit
                    closestHit = hit.transform;
                    distance = hit.distance;
                    hitPoint = hit.point;
                }
            }
        }

        return closestHit;
    }
}
