/*
 * Stand-in for the cashier client CashClient32.dll that XPaySDK calls; no payment server is
 * reached. It keeps in memory, for the life of the process, the partner keys it issued at login
 * and the orders paid with them, and answers each call from those: login, payment (status 0),
 * order check (status 2 once paid, 5 with a refund requested, -1 once it is approved), refund
 * request (approveStatus 99) and refund approval.
 */
#include "client_xml.h"

typedef struct {
    char orderNo[FIELD_SIZE], newOrderNo[FIELD_SIZE];
    long amount;
    int requested, approved;
} Order;

static Order orders[MAX_ORDERS];
static int order_count;

static Order *find_order(const char *orderNo)
{
    for (int i = 0; i < order_count; i++)
        if (strcmp(orders[i].orderNo, orderNo) == 0) return &orders[i];
    return NULL;
}

/* Parses the request; NULL (and an F answer) when its partner key was not issued. */
static char *logged_in_cash(const unsigned char *in, unsigned char *out)
{
    return logged_in(in, out, "partnerKey", "10006", "未登录或密钥无效");
}

/* The order named by the request's orderNo; NULL (and an F answer) when not logged in or unknown. */
static Order *requested_order(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in_cash(in, out), orderNo[FIELD_SIZE];
    if (!xml) return NULL;
    field(xml, "orderNo", orderNo);
    free(xml);
    Order *o = find_order(orderNo);
    if (!o) refuse(out, "10003", "该订单不存在");
    return o;
}

static int refund_info(unsigned char *out, const Order *o)
{
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><refundInfo>"
                       "<oldOrderNo>%s</oldOrderNo><newOrderNo>%s</newOrderNo><approveStatus>%s</approveStatus>"
                       "<realAmt>%ld</realAmt></refundInfo></data>",
                  o->orderNo, o->newOrderNo, o->approved ? "1" : "99", o->amount);
}

int XJL_Login(const unsigned char *in, unsigned char *out)
{
    char name[FIELD_SIZE], date[16], dateStr[32];
    unsigned long hash;
    const char *key = login(in, out, "PK", name, &hash);
    if (!key) return 0;
    now_text("%Y%m%d", date, sizeof date);
    now_text("%Y-%m-%d %H:%M:%S", dateStr, sizeof dateStr);
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><loginInfo>"
                       "<nowDate>%s</nowDate><nowDateStr>%s</nowDateStr><commonLoginInfo>"
                       "<merchantId>%lu</merchantId><merchantNo>M%s</merchantNo><merchantName>%s商户</merchantName>"
                       "<departmentId>%lu</departmentId><departmentNo>D%s</departmentNo><departmentName>%s门店</departmentName>"
                       "<operatorId>%d</operatorId><operatorNo>%s</operatorNo><operatorCn>%s</operatorCn>"
                       "</commonLoginInfo><partnerKey>%s</partnerKey></loginInfo></data>",
                  date, dateStr, hash % 100000, name, name, hash % 1000, name, name, key_count, name, name, key);
}

int Payment(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in_cash(in, out), orderNo[FIELD_SIZE], amount[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "orderNo", orderNo);
    field(xml, "realAmt", amount);
    free(xml);
    long fen = amount_of(amount);
    if (!*orderNo || find_order(orderNo)) return refuse(out, "10002", "订单号不合法");
    if (fen < 0) return refuse(out, "10008", "金额不合法");
    if (order_count == MAX_ORDERS) return refuse(out, "10009", "订单过多");
    Order *o = &orders[order_count++];
    memset(o, 0, sizeof *o);
    strcpy(o->orderNo, orderNo);
    o->amount = fen;
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><orderInfo><order>"
                       "<orderNo>%s</orderNo><status>0</status><totalAmt>%ld</totalAmt><realAmt>%ld</realAmt>"
                       "</order></orderInfo></data>", o->orderNo, o->amount, o->amount);
}

int XJL_PayCheck(const unsigned char *in, unsigned char *out)
{
    Order *o = requested_order(in, out);
    if (!o) return 0;
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><orderInfo><order>"
                       "<orderNo>%s</orderNo><status>%s</status><totalAmt>%ld</totalAmt><realAmt>%ld</realAmt>"
                       "</order></orderInfo></data>",
                  o->orderNo, o->approved ? "-1" : o->requested ? "5" : "2", o->amount, o->amount);
}

int XJL_RefundRequest(const unsigned char *in, unsigned char *out)
{
    Order *o = requested_order(in, out);
    if (!o) return 0;
    if (o->requested) return refuse(out, "10010", "该订单已申请退款");
    o->requested = 1;
    snprintf(o->newOrderNo, FIELD_SIZE, "%.100sR", o->orderNo);
    return refund_info(out, o);
}

int XJL_RefundApproval(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in_cash(in, out), account[FIELD_SIZE], oldOrderNo[FIELD_SIZE], newOrderNo[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "account", account);
    field(xml, "oldOrderNo", oldOrderNo);
    field(xml, "newOrderNo", newOrderNo);
    free(xml);
    Order *o = find_order(oldOrderNo);
    if (!*account) return refuse(out, "10011", "审核帐号不能为空");
    if (!o || !o->requested || o->approved || strcmp(o->newOrderNo, newOrderNo) != 0)
        return refuse(out, "10012", "没有待审核的退款");
    o->approved = 1;
    return refund_info(out, o);
}
