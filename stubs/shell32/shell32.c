/* Stands in for shell32's SHChangeNotify on machines other than Windows: there is no shell to tell of changed associations, so it does nothing. */
void SHChangeNotify(int eventId, unsigned int flags, const void *item1, const void *item2)
{
}
