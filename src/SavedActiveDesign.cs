using UnityEngine;

/// <summary>
/// Serializable record of a design id, its station and the work count done there.
/// </summary>
[System.Serializable]
public class SavedActiveDesign  {
    public string id;
    public Lorlara.StationType station;
    public int works;

    public SavedActiveDesign(string id, Lorlara.StationType station, int works) {
        this.id = id;
        this.station = station;
        this.works = works;
    }
}
