using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene button holding a Designer reference and range name.
/// </summary>
public class RangeButton : MonoBehaviour {

    public Lorlara.Designer designer;
    public string designRange;
    
	public void Press() {
    }
}
