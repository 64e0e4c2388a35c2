namespace Records
{
}
