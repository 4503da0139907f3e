namespace msg.to
{
}
