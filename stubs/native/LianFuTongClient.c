/*
 * Stand-in for the cashier client 2.0, LianFuTongClient.dll, that XLFObdeRia calls; no payment
 * server is reached. It keeps in memory, for the life of the process, the keys it issued at login
 * and the orders paid with them, and answers each call from those: login, payment (an authCode of
 * 16 to 24 digits is paid at once), order check (orderStatus 2 once paid, -1 once fully refunded)
 * and refunds up to the amount received.
 */
#include "client_xml.h"

typedef struct {
    char outTradeNo[FIELD_SIZE], transactionId[FIELD_SIZE];
    long amount, refunded;
} Order;

static Order orders[MAX_ORDERS];
static int order_count;

static int digits_between(const char *code, size_t min, size_t max)
{
    size_t n = strlen(code);
    if (n < min || n > max) return 0;
    for (size_t i = 0; i < n; i++)
        if (code[i] < '0' || code[i] > '9') return 0;
    return 1;
}

static Order *find_order(const char *outTradeNo)
{
    for (int i = 0; i < order_count; i++)
        if (strcmp(orders[i].outTradeNo, outTradeNo) == 0) return &orders[i];
    return NULL;
}

/* Parses the request; NULL (and an F answer) when its key was not issued. */
static char *logged_in_lft(const unsigned char *in, unsigned char *out)
{
    return logged_in(in, out, "key", "10002", "验证签名失败");
}

int LFT_Login(const unsigned char *in, unsigned char *out)
{
    char name[FIELD_SIZE], loginTime[32];
    unsigned long hash;
    const char *key = login(in, out, "K", name, &hash);
    if (!key) return 0;
    now_text("%Y-%m-%d %H:%M:%S", loginTime, sizeof loginTime);
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><loginInfo>"
                       "<merchantCode>MC%lu</merchantCode><merchantName>%s商户</merchantName><merchantId>%lu</merchantId>"
                       "<operatorId>%d</operatorId><operatorName>%s</operatorName><appId>APP%lu</appId><role>cashier</role>"
                       "<key>%s</key><loginTime>%s</loginTime><permission>pay,query,refund</permission>"
                       "<code>0</code><msg>登录成功</msg></loginInfo></data>",
                  hash % 100000, name, hash % 100000, key_count, name, hash % 1000, key, loginTime);
}

int Payment(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in_lft(in, out), outTradeNo[FIELD_SIZE], amount[FIELD_SIZE], authCode[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "outTradeNo", outTradeNo);
    field(xml, "totalAmount", amount);
    field(xml, "authCode", authCode);
    free(xml);
    long fen = amount_of(amount);
    if (!*outTradeNo || find_order(outTradeNo)) return refuse(out, "10004", "订单号不合法");
    if (fen < 0) return refuse(out, "10004", "金额不合法");
    if (!digits_between(authCode, 16, 24)) return refuse(out, "10004", "付款码不正确");
    if (order_count == MAX_ORDERS) return refuse(out, "10009", "订单过多");
    Order *o = &orders[order_count++];
    memset(o, 0, sizeof *o);
    strcpy(o->outTradeNo, outTradeNo);
    snprintf(o->transactionId, FIELD_SIZE, "LFT%010d", order_count);
    o->amount = fen;
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><orderInfo><order>"
                       "<outTradeNo>%s</outTradeNo><transactionId>%s</transactionId><orderStatus>SUCCESS</orderStatus>"
                       "<totalAmount>%ld</totalAmount><receiptAmount>%ld</receiptAmount></order></orderInfo></data>",
                  o->outTradeNo, o->transactionId, o->amount, o->amount);
}

int LFT_PayCheck(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in_lft(in, out), outTradeNo[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "outTradeNo", outTradeNo);
    free(xml);
    Order *o = find_order(outTradeNo);
    if (!o) return refuse(out, "10001", "订单不存在");
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><orderInfo>"
                       "<outTradeNo>%s</outTradeNo><transactionId>%s</transactionId><orderStatus>%s</orderStatus>"
                       "<totalAmount>%ld</totalAmount><receiptAmount>%ld</receiptAmount></orderInfo></data>",
                  o->outTradeNo, o->transactionId, o->refunded == o->amount ? "-1" : "2", o->amount, o->amount);
}

int RefundmentS(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in_lft(in, out), outTradeNo[FIELD_SIZE], refundNo[FIELD_SIZE], amount[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "outTradeNo", outTradeNo);
    field(xml, "refundNo", refundNo);
    field(xml, "refundAmount", amount);
    free(xml);
    Order *o = find_order(outTradeNo);
    long fen = amount_of(amount);
    if (!o) return refuse(out, "10001", "订单不存在");
    if (fen < 0 || fen > o->amount - o->refunded) return refuse(out, "10008", "退款金额超过实收金额");
    o->refunded += fen;
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><refundInfo>"
                       "<outTradeNo>%s</outTradeNo><refundNo>%s</refundNo><refundAmount>%ld</refundAmount>"
                       "</refundInfo></data>", o->outTradeNo, refundNo, fen);
}
