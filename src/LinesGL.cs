/*
 * Lets the user draw freehand lines with the mouse in a space that turns with the arrow keys, and
 * draws them with immediate-mode GL after the camera renders. Mouse samples are mapped into the
 * local space of a pivot GameObject, so drawn points stay fixed to it while it rotates. Update
 * appends each mouse step as a segment to one vertex array and sometimes adds faint connecting
 * lines to a second array. OnPostRender draws both arrays under the pivot's matrix, and OnGUI
 * shows help text and the vertex count.
 */
using UnityEngine;

public class LinesGL : MonoBehaviour 
{
	public Shader shader;
	
	/// <summary>
	/// Created in Start from the shader field, so OnPostRender relies on Start having run first.
	/// </summary>
	private static Material m;
	private GameObject g;
	private Vector3[] lp;
    private Vector3[] sp;
	/// <summary>
	/// Previous mouse point of the current stroke; Vector3.zero means there is none, which Update
	/// sets whenever the button is up.
	/// </summary>
	private Vector3 s;
	private GUIStyle labelStyle;
	private GUIStyle linkStyle;
	/// <summary>
	/// Rotation speed in degrees per second.
	/// </summary>
	private float speed = 100;
	
	void Start()
	{
		labelStyle = new GUIStyle();
		labelStyle.normal.textColor = Color.black;
		linkStyle = new GUIStyle();
		linkStyle.normal.textColor = Color.blue;
		m = new Material(shader);
        g = new GameObject("g");
		lp = new Vector3[0];
        sp = new Vector3[0];
	}
	
	void processInput()
	{
		// With speed 100 at 60 fps, z is about 1.67 degrees this frame; Shift cuts it to about
		// 0.17.
		float z = speed * Time.deltaTime;
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {z *= 0.1f;}
		if (Input.GetKey(KeyCode.UpArrow)) {g.transform.Rotate(-z, 0, 0);}
		if (Input.GetKey(KeyCode.DownArrow)) {g.transform.Rotate(z, 0, 0);}
		if (Input.GetKey(KeyCode.LeftArrow)) {g.transform.Rotate(0, -z, 0);}
		if (Input.GetKey(KeyCode.RightArrow)) {g.transform.Rotate(0, z, 0);}
		// Resets the pivot and drops every stored vertex, so nothing is drawn from the next frame
		// on.
		if (Input.GetKeyDown(KeyCode.C))
		{
			g.transform.rotation = Quaternion.identity;
			lp = new Vector3[0];
		    sp = new Vector3[0];
		}
			
	}

    void Update()
    {
        processInput();

        if (Input.GetMouseButton(0))
        {
            Vector3 e = GetNewPoint();
            if (s != Vector3.zero)
            {
                // Even indices are the first vertex of each stored segment. Each one within 1 unit
                // of the new point has a 1-in-10 chance (Random.value above 0.9) of a faint line
                // to it.
                for (int i = 0; i < lp.Length - (lp.Length % 2); i += 2)
                {
                    float Distance = Vector3.Distance(lp[i], e);
                    if (Distance < 1 && Random.value > 0.9f)
                    {
                        sp = AddLine(sp, lp[i], e, false);
                    }
                }
                // Appends the mouse step from the previous point to the new one as a real segment.
                lp = AddLine(lp, s, e, false);
            }
            s = e;
        }
        else
        {
            s = Vector3.zero;
        }
    }

	/// <summary>
	/// Variant handler for straight rubber-band lines: while dragging, the last pair is overwritten
	/// each frame with press point to cursor, and release appends one more pair.
	/// </summary>
	void Update1()
	{
		processInput();
		
		if (Input.GetMouseButtonDown(0))
		{
			s = GetNewPoint();
		}

		if (Input.GetMouseButton(0))
		{
			Vector3 e = GetNewPoint();
			lp = AddLine(lp, s, e, true);
		}

		if (Input.GetMouseButtonUp(0))
		{
			Vector3 e = GetNewPoint();
			lp = AddLine(lp, s, e, false);
		}
	}

	/// <summary>
	/// If tmp is false or the array is empty, grows it by two and writes at the old end; otherwise
	/// overwrites the last pair. Example: length 4 with tmp true writes slots 2 and 3; with tmp
	/// false the array becomes length 6 and slots 4 and 5 are written. Callers must keep the
	/// returned array.
	/// </summary>
	Vector3[] AddLine(Vector3[] l, Vector3 s, Vector3 e, bool tmp)
	{
		int p = l.Length;
		if (!tmp || p == 0)
		{
			l = resizeVertices(l, 2);
		}
		else
		{
			p -= 2;
		}
		l[p] = s;
		l[p+1] = e;
		return l;
	}
	
	/// <summary>
	/// Returns a new array ns slots longer with the old items copied in, so every append copies the
	/// whole array.
	/// </summary>
	Vector3[] resizeVertices(Vector3[] ovs, int ns)
	{	
		Vector3[] nvs = new Vector3[ovs.Length + ns];
		for (int i = 0; i<ovs.Length; i++)
		{
			nvs[i] = ovs[i];
		}
		return nvs;
	}
	
	Vector3 GetNewPoint()
	{
		// Uses the camera's negated z as the depth, then converts into the pivot's local space so
		// stored points rotate with it.
		return g.transform.InverseTransformPoint(
                     Camera.main.ScreenToWorldPoint(
                        new Vector3(Input.mousePosition.x, 
                                    Input.mousePosition.y, 
                                    Camera.main.transform.position.z * -1.0f)));
	}
	
	
	void OnPostRender () 
	{
		// NOTE: do NOT use SetPass here if you are using a built-in shader!
		// There's no need to use SetPass on built-in shaders, and you really shouldn't be using it on Unity4.5 anyway.
		m.SetPass(0);

		GL.PushMatrix();
		// Applies the pivot's rotation to every local vertex drawn below.
		GL.MultMatrix(g.transform.localToWorldMatrix);


		// GL.LINES joins vertices two at a time, which is why both arrays are only ever grown by
		// pairs.
		GL.Begin(GL.LINES); 
		GL.Color(new Color(0, 0, 0, 0.4f));
		for (int i = 0; i < lp.Length; i++)
		{
			GL.Vertex3(lp[i].x, lp[i].y, lp[i].z);
		}

        GL.Color(new Color(0, 0, 0, 0.1f));
        for (int i = 0; i < sp.Length; i++)
        {
            GL.Vertex3(sp[i].x, sp[i].y, sp[i].z);
        }
        
        
        GL.End();
		
		GL.PopMatrix();
    }
	
	
	void OnGUI()
	{
		GUI.Label(new Rect(10, 10, 300, 24), "GL. Cursor keys to rotate (with Shift for slow)", labelStyle);
		
		int vertices = lp.Length + sp.Length;
		GUI.Label(new Rect(10, 26, 300, 24), "Pushing " + vertices +" vertices. 'C' to clear", labelStyle);
		
		GUI.Label(new Rect(10, Screen.height - 20, 250, 24), ".Inspired by a demo from ", labelStyle);
		if (GUI.Button(new Rect(150, Screen.height - 20, 300, 24), "mrdoob", linkStyle))
		{
			Application.OpenURL("http://mrdoob.com/lab/javascript/harmony/");
		}
	}

}
