namespace GarneLix.Data
{
}
