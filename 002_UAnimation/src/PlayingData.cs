public class PlayingData
{

}
