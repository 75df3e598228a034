using UnityEngine;

public class DrawPhysicsLine : MonoBehaviour
{
    //Variable 
    LineRenderer line;
    public Material lineMaterial;
    Vector3 mousePos;
    Vector3 startPos;
    Vector3 endPos;

    // Update is called once per frame
    void Update()
    {
        // A press starts a line, dragging moves its end, and release turns it into a rising
        // physics object.
        if (Input.GetMouseButtonDown(0))
        {
            //Check if line exist or not
            if (line == null)
            {
                createLine();
            }
            //Set position for start line
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            //reset z position
            mousePos.z = 0;
            line.SetPosition(0, mousePos);
            startPos = mousePos;

        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (line)
            {
                //Get mouse position
                mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = 0;
                line.SetPosition(1, mousePos);
                endPos = mousePos;
                addColliderToLine();
                // The line object sits at the origin, so its world points stay valid as local
                // points and then move with it.
                line.useWorldSpace = false;
                addScriptToLine();
                //reset line
                line = null;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (line)
            {
                //Get mouse position
                mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = 0;
                line.SetPosition(1, mousePos);
            }
        }
    }
    /// <summary>
    /// Each stroke gets a new GameObject with two vertices and a width of 0.1.
    /// </summary>
    void createLine(){
        //Create new GameObject
        line = new GameObject("Line").AddComponent<LineRenderer>();
        //Set material to line
        line.material = lineMaterial;
        //Set the number of vertex
        line.SetVertexCount(2);
        //Set width of line
        line.SetWidth(0.1f, 0.1f);
        //Set to World Space 
        line.useWorldSpace = true;
    }
    /// <summary>
    /// The collider is a child box as long as the stroke and 0.1 thick, centred on the midpoint and
    /// turned to the stroke's angle.
    /// </summary>
    void addColliderToLine(){
        //Create new gameobject
        BoxCollider2D col = new GameObject("lineCollider").AddComponent<BoxCollider2D>();
        //Set parent of collider
        col.transform.parent = line.transform;

        //Get a distance between start position and end position
        float lineLength = Vector3.Distance(startPos, endPos);
        if (lineLength < 0.25f) {
        	Destroy(line.gameObject);
        	Destroy(col);
        }
        //Change the size of box collider
        col.size = new Vector3(lineLength, 0.1f, 1f);

        //Get a middle point between start and end point
        Vector3 midPoint = (startPos + endPos) / 2;
        //Set the position of gameobject
        col.transform.position = midPoint;

        //Calculate angle for rotate 
        float angle = (Mathf.Abs(startPos.y - endPos.y) / Mathf.Abs(startPos.x - endPos.x));
        // Only a zero-length stroke (0/0) gives NaN, and it gets no collider. A vertical stroke
        // gives Infinity, which Atan turns into 90 degrees.
        if (!float.IsNaN(angle))
        {
            //Check is mouse movement up and left or down and right. if yes will be rotae clockwise
            if ((startPos.y < endPos.y && startPos.x > endPos.x) || (endPos.y < startPos.y && endPos.x > startPos.x))
            {
                angle *= -1;
            }
            //Turn angle to Degree from Radian
            angle = Mathf.Rad2Deg * Mathf.Atan(angle);
            //Rotate the gameobject
            col.transform.Rotate(0, 0, angle);
        }
        else
        {
            Destroy(col);
        }


    }
    void addScriptToLine(){
        //Add Line Control Script to line gameobject
        line.gameObject.AddComponent<LineControl>();
        // LineControl fetches the Rigidbody2D in its Start, which runs after both components are
        // added.
        line.gameObject.AddComponent<Rigidbody2D>();
    }

}
