using TMPro;
using UnityEngine;

// A line across the floor at a distance of the run. The top line stays at the best distance (SetTopTo);
// the main line moves to the next whole yard mark ahead of the camera.
public class Yardline : MonoBehaviour
{
    public Renderer line;
    public TextMeshPro label;

    bool _isTop;
    int _distance = -1;

    public void SetColor(Color color)
    {
        if (line != null) line.material.color = color;
    }

    public void SetTopTo(int distance)
    {
        _isTop = true;
        gameObject.SetActive(distance > 0);
        Place(distance);
    }

    void Update()
    {
        var gm = GameManager.i;
        var cam = CameraManager.i.cam.transform.position;
        if (!_isTop)
        {
            float yard = gm.settings.yardLines.length;
            Place(Mathf.RoundToInt(gm.ConvertZToDistance(Mathf.Ceil(cam.z / yard) * yard)));
        }
        transform.position = transform.position.withX(cam.x);
    }

    void Place(int distance)
    {
        var gm = GameManager.i;
        transform.position = transform.position.withZ(gm.ConvertDistanceToZ(distance));
        if (distance == _distance) return;
        _distance = distance;
        if (label != null) label.text = distance + gm.settings.game.measurementString;
    }
}
