/*
 * Stores the text of the world size, name and seed input fields in PlayerPrefs, under the keys
 * LazyFloodFill reads in Awake, with one UI button handler per field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class WorldSettingManager : MonoBehaviour
{
    [SerializeField] private TMP_InputField size; 
    [SerializeField] private TMP_InputField wrldName; 
    [SerializeField] private TMP_InputField seed; 
    private void Start()
    {
        if (size == null)
        {
            Debug.LogError("No se ha asignado el TMP_InputField en el Inspector.");
        }
    }

    void ObtenerTextoDeInputField(TMP_InputField texto, string tipo)
    {

        string textoIngresado = texto.text;


        // Text is saved unchecked; size and seed are later parsed with int.Parse, which throws on
        // non-numeric text. Save writes the keys at once.
        if (tipo == "size")
            PlayerPrefs.SetString("MapSize", textoIngresado);
        if (tipo == "name")
            PlayerPrefs.SetString("MapName", textoIngresado);
        if (tipo == "seed")
            PlayerPrefs.SetString("MapSeed", textoIngresado);


        PlayerPrefs.Save();
    }
    public void ObtenerTextoBotonSize()
    {
        ObtenerTextoDeInputField(size, "size");
    }
    public void ObtenerTextoBotonName()
    {
        ObtenerTextoDeInputField(wrldName, "name");
    }
    public void ObtenerTextoBotonSeed()
    {
        ObtenerTextoDeInputField(seed, "seed");
    }

}
