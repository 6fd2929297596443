/*
 * Stand-in for the swipe-payment client APay.dll that MPaySDK calls; no payment server is
 * reached. PayTrans reads the 1102-character request of MPayReq.GetStr and writes the fixed-width,
 * space-padded answer that MResult.GetResult reads: PAYSUCCESS with the request's amount, payer
 * account and order number, or PAYFAIL with the reason. It keeps the orders paid in this process
 * and refuses to pay one twice.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define REQUEST_SIZE 1102
#define ANSWER_SIZE 2253
#define MAX_ORDERS 1024

static char paid[MAX_ORDERS][65];
static int paid_count;

/* The request field at [start, start + width) without its padding. */
static void take(const char *request, int start, int width, char *out)
{
    memcpy(out, request + start, width);
    out[width] = '\0';
    for (int i = width - 1; i >= 0 && out[i] == ' '; i--) out[i] = '\0';
}

/* Writes text left-aligned and space-padded into the answer's column [start, start + width). */
static void put(char *answer, int start, int width, const char *text)
{
    int n = (int)strlen(text);
    memcpy(answer + start, text, n < width ? n : width);
}

int PayTrans(const char *request, unsigned char *response)
{
    char answer[ANSWER_SIZE + 1];
    memset(answer, ' ', ANSWER_SIZE);
    answer[ANSWER_SIZE] = '\0';
    char orderNo[65] = "", account[31] = "", amount[13] = "";
    const char *reason = NULL;
    if (request == NULL || strnlen(request, REQUEST_SIZE) < REQUEST_SIZE) {
        reason = "INVALID REQUEST";
    } else {
        take(request, 47, 64, orderNo);
        take(request, 111, 30, account);
        take(request, 141, 12, amount);
        if (!*account) reason = "PAYER ACCOUNT EMPTY";
        for (int i = 0; !reason && i < paid_count; i++)
            if (strcmp(paid[i], orderNo) == 0) reason = "ORDER ALREADY PAID";
        if (!reason && paid_count == MAX_ORDERS) reason = "TOO MANY ORDERS";
    }

    time_t now = time(NULL);
    char date[9], clock[7];
    strftime(date, sizeof date, "%Y%m%d", localtime(&now));
    strftime(clock, sizeof clock, "%H%M%S", localtime(&now));
    put(answer, 0, 6, reason ? "000001" : "000000");
    put(answer, 6, 30, reason ? "PAYFAIL" : "PAYSUCCESS");
    put(answer, 36, 100, reason ? reason : "PAY OK");
    put(answer, 136, 8, date);
    put(answer, 144, 6, clock);
    put(answer, 150, 12, amount);
    put(answer, 216, 100, account);
    put(answer, 316, 64, orderNo);
    put(answer, 1161, 12, amount);
    if (!reason) strcpy(paid[paid_count++], orderNo);
    memcpy(response, answer, ANSWER_SIZE + 1);
    return reason ? 0 : 1;
}
