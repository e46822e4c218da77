namespace BeldaZo.Model.GroupeB2
{
}
