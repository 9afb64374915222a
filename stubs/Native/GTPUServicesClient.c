/*
 * Stand-in for the pendant's native GTPUServicesClient library (see README): the progress bar
 * that the master shows during start-up. Built by stubs/Taf into libGTPUServicesClient.so, which
 * Mono finds for "GTPUServicesClient.dll". It writes each message and value to standard output.
 */
#include <stdint.h>
#include <stdio.h>

/* The message arrives as UTF-16 (CharSet.Unicode); characters outside ASCII print as '?'. */
int progress_bar(const uint16_t *message, unsigned int color, int value, int waiting)
{
    printf("[progress_bar] '");
    for (; message != NULL && *message != 0; message++)
        putchar(*message < 128 ? (char)*message : '?');
    printf("' %d\n", value);
    fflush(stdout);
    return 0;
}
