/// <summary>
/// One live class of the list. status: 0 upcoming, 1 live, 2 replay available, 3 replay
/// unavailable; times are local "yyyy-MM-dd HH:mm:ss".
/// </summary>
public class InfoLiveClass
{
    public int id;
    public string name;
    public string description;
    public int status;
    public int live_index;
    public string current_time;
    public string start_time_1st;
    public string start_time_2nd;
    public string end_time_1st;
    public string end_time_2nd;
    public string imagePath;
    public int num_gift;
}
