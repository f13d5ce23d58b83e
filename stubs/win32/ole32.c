/*
 * Stand-in for ole32's CoUninitialize on Linux (built into libole32.so): there is no COM to
 * close down here.
 */
void CoUninitialize(void)
{
}
