/*
 * Stand-in for the cashier client CashClient32.dll that XPaySDK calls; no payment server is
 * reached. It keeps in memory, for the life of the process, the partner keys it issued at login
 * and the orders paid with them, and answers each call from those: login, payment (status 0),
 * order check (status 2 once paid, 5 with a refund requested, -1 once it is approved), refund
 * request (approveStatus 99) and refund approval.
 */
#include <time.h>
#include "client_xml.h"

typedef struct {
    char orderNo[FIELD_SIZE], newOrderNo[FIELD_SIZE];
    long amount;
    int requested, approved;
} Order;

static char keys[MAX_LOGINS][FIELD_SIZE];
static int key_count;
static Order orders[MAX_ORDERS];
static int order_count;

static int issued(const char *key)
{
    for (int i = 0; i < key_count; i++)
        if (*key && strcmp(keys[i], key) == 0) return 1;
    return 0;
}

static Order *find_order(const char *orderNo)
{
    for (int i = 0; i < order_count; i++)
        if (strcmp(orders[i].orderNo, orderNo) == 0) return &orders[i];
    return NULL;
}

/* Parses the request and checks its partner key; NULL (and an F answer) when it was not issued. */
static char *logged_in(const unsigned char *in, unsigned char *out)
{
    char *xml = request_text(in), key[FIELD_SIZE];
    field(xml, "partnerKey", key);
    if (issued(key)) return xml;
    free(xml);
    refuse(out, "10006", "未登录或密钥无效");
    return NULL;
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
    char *xml = request_text(in), name[FIELD_SIZE], password[FIELD_SIZE];
    field(xml, "loginName", name);
    field(xml, "password", password);
    free(xml);
    if (!*name || !*password) return refuse(out, "1001", "用户名或密码不能为空");
    if (key_count == MAX_LOGINS) return refuse(out, "1002", "登录过多");
    unsigned long hash = 5381;
    for (const char *c = name; *c; c++) hash = hash * 33 + (unsigned char)*c;
    snprintf(keys[key_count], FIELD_SIZE, "PK%08lX%04d", hash & 0xFFFFFFFF, key_count + 1);
    time_t now = time(NULL);
    char date[16], dateStr[32];
    strftime(date, sizeof date, "%Y%m%d", localtime(&now));
    strftime(dateStr, sizeof dateStr, "%Y-%m-%d %H:%M:%S", localtime(&now));
    answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><loginInfo>"
                "<nowDate>%s</nowDate><nowDateStr>%s</nowDateStr><commonLoginInfo>"
                "<merchantId>%lu</merchantId><merchantNo>M%s</merchantNo><merchantName>%s商户</merchantName>"
                "<departmentId>%lu</departmentId><departmentNo>D%s</departmentNo><departmentName>%s门店</departmentName>"
                "<operatorId>%d</operatorId><operatorNo>%s</operatorNo><operatorCn>%s</operatorCn>"
                "</commonLoginInfo><partnerKey>%s</partnerKey></loginInfo></data>",
           date, dateStr, hash % 100000, name, name, hash % 1000, name, name, key_count + 1, name, name, keys[key_count]);
    key_count++;
    return 1;
}

int Payment(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in(in, out), orderNo[FIELD_SIZE], amount[FIELD_SIZE];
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
    char *xml = logged_in(in, out), orderNo[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "orderNo", orderNo);
    free(xml);
    Order *o = find_order(orderNo);
    if (!o) return refuse(out, "10003", "该订单不存在");
    return answer(out, "<?xml version=\"1.0\" encoding=\"utf-8\"?><data><return_code>S</return_code><orderInfo><order>"
                       "<orderNo>%s</orderNo><status>%s</status><totalAmt>%ld</totalAmt><realAmt>%ld</realAmt>"
                       "</order></orderInfo></data>",
                  o->orderNo, o->approved ? "-1" : o->requested ? "5" : "2", o->amount, o->amount);
}

int XJL_RefundRequest(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in(in, out), orderNo[FIELD_SIZE];
    if (!xml) return 0;
    field(xml, "orderNo", orderNo);
    free(xml);
    Order *o = find_order(orderNo);
    if (!o) return refuse(out, "10003", "该订单不存在");
    if (o->requested) return refuse(out, "10010", "该订单已申请退款");
    o->requested = 1;
    snprintf(o->newOrderNo, FIELD_SIZE, "%.100sR", o->orderNo);
    return refund_info(out, o);
}

int XJL_RefundApproval(const unsigned char *in, unsigned char *out)
{
    char *xml = logged_in(in, out), account[FIELD_SIZE], oldOrderNo[FIELD_SIZE], newOrderNo[FIELD_SIZE];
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
