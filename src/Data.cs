using System.Collections.Generic;

/// <summary>
/// One exercise as the server sends it. platform_code is "N" or "N.x" with N the eGamePlatform;
/// a non-empty pack_file_window makes it a bundle game whatever the platform.
/// </summary>
public class Data
{
    public string platform_code;
    public string pack_file_window;
    public string image;
    public string video;
    public List<Question> questions = new List<Question>();
    public List<Answer> answers = new List<Answer>();
    public List<AdditionalItems> selections = new List<AdditionalItems>();
}
