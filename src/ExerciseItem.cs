/// <summary>
/// One step of a part: the exercise id and the exercise.
/// </summary>
public class ExerciseItem
{
    public int id;
    public Data exercise;
}
