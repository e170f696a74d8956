/// <summary>
/// LOW is 1 and HIGH follows as 2, so default(VIEW_MODE) is 0 and has no name.
/// </summary>
enum VIEW_MODE
{
    VIEW_MODE_LOW = 1,
    VIEW_MODE_HIGH
}
