namespace BrivoRa
{
}
