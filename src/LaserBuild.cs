/*
 * Draws a two-point line from this object to a target transform. While the target exists and is
 * active, it redraws the line every frame with jittered widths. Activate sets the target and shows
 * the line. Update hides it again once the target is null or inactive.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]

public class LaserBuild : MonoBehaviour {
    public float laserStartWidth = 0.005f;
    public float LaserEndWidth;
    public Color color = Color.red;
    public float laserTime = 0.2f;
    private GameObject _instance;
    public Transform target;
    public Color SecondColor;
    private Vector3 _endLine;
    private bool _collide;
    public LineRenderer _lineRenderer;

    // Use this for initialization
    void Start()
    {
        if (_lineRenderer == null)
        {
            _lineRenderer = GetComponent<LineRenderer>();
        }
        // Start sets up two vertices, widths and the color gradient, and leaves the line hidden
        // until Activate is called.
        _lineRenderer.SetVertexCount(2);
        _lineRenderer.SetWidth(laserStartWidth, LaserEndWidth);
        _lineRenderer.SetColors(color, SecondColor);
        _lineRenderer.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null && target.gameObject.activeSelf)
        {
            SettingForLaser();
        }
        else
        {
            Deactivate();
        }
    }
    void SettingForLaser()
    {
        _endLine = target.position;
        _lineRenderer.SetPosition(0, transform.position);
        _lineRenderer.SetPosition(1, _endLine);

        // Jitters the start width by up to ±0.01 and the end width by up to ±0.02 each frame,
        // making the beam flicker.
        _lineRenderer.SetWidth(laserStartWidth + Random.Range(-0.01f, 0.01f), LaserEndWidth + Random.Range(-0.02f, 0.02f));
    }

    /// <summary>
    /// Needs _lineRenderer set, either in the inspector or by Start having run.
    /// </summary>
    public void Activate(Transform _target)
    {
        target = _target;
        _endLine = target.position;
        _lineRenderer.enabled = true;
    }

    public void Deactivate()
    {
        _lineRenderer.enabled = false;
    }
}
