/*
 * Asset holding the notes of one melody that BeachPiano plays in order. ConvertString fills the
 * notes from space-separated text such as "c d f#". It lower-cases each token and turns '#' into
 * "sharp" before parsing it as a BeachPianoNotes name; Enum.Parse throws on an unknown name. Text
 * of three characters or fewer leaves the notes unchanged.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Island/BeachPianoSequence")]
public class BeachPianoSequence : ScriptableObject
{
    [SerializeField]
    private string _sequenceString;

    [SerializeField]
    private BeachPianoNotes[] _sequence;

    public BeachPianoNotes[] Sequence
    {
        get
        {
            return _sequence;
        }
    }

    public void ConvertString()
    {
        if (_sequenceString.Length <= 3)
        {
            return;
        }

        string[] sequences = _sequenceString.Split(new[] { char.Parse(" ") }, System.StringSplitOptions.RemoveEmptyEntries);
        var newSequence = new System.Collections.Generic.List<BeachPianoNotes>();

        for (int i = 0; i < sequences.Length; i++)
        {
            string s = sequences[i].ToLower().Replace("#", "sharp");
            newSequence.Add((BeachPianoNotes)System.Enum.Parse(typeof(BeachPianoNotes), s));
        }

        _sequence = newSequence.ToArray();
    }

}
