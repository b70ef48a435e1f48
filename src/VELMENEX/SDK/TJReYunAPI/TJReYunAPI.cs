/*
 * Reports app lifecycle and custom events to an HTTP log service as JSON POSTs, each one started
 * as a coroutine. Every payload comes from CreateData: appid plus a context dictionary with the
 * device id and TJApp.channel. Most methods add a "who" entry with the device's unique identifier.
 * OnInit sends install, startup, register and loggedin in turn, and Event(TJGsa.Param) sends a
 * custom event by id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace VELMENEX.SDK.TJReYunAPI
{
    public class TJReYunAPI : TJGsa.Api
    {
        /// <summary>
        /// Reads SystemInfo.deviceUniqueIdentifier on every access, the same value placed under
        /// "deviceid" in the context.
        /// </summary>
        private static string who => SystemInfo.deviceUniqueIdentifier;
        private const string Url = "http://log.reyun.com/receive/rest/";

        public string appid;

        private static IEnumerator Request(string api, string data)
        {
            // Supplying post data makes WWW send a POST to the base URL with the endpoint name
            // appended. The body is the JSON text encoded as UTF-8.
            WWW www = new WWW(Url+api, Encoding.UTF8.GetBytes(data));
            yield return www;
            // The result is only logged, either the response text or the error. A failed request
            // is not retried and does not reach the caller.
            if (string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.text);
            }
            else
            {
                Debug.Log(www.error);
            }
        }

        /// <summary>
        /// A new dictionary is built on each get, so methods that add keys to their own copy do not
        /// change any other payload.
        /// </summary>
        private Dictionary<string, object> baseContextData
        {
            get
            {
                return new Dictionary<string, object>{
                    {"deviceid",SystemInfo.deviceUniqueIdentifier},
                    {"channelid",TJApp.channel},
                };
            }
        }

        /// <summary>
        /// The basic payload looks like {"appid":..., "context":{"deviceid":..., "channelid":...}};
        /// callers add "who" or other keys before serialising.
        /// </summary>
        private Dictionary<string, object> CreateData(string appid)
        {
            return new Dictionary<string, object>{
                {"appid", appid},
                {"context", baseContextData},
            };
        }

        private void Install()
        {
            var d = CreateData(appid);
            StartCoroutine(Request("install", JsonConvert.SerializeObject(d)));
        }

        private void Startup()
        {
            var d = CreateData(appid);
            StartCoroutine(Request("startup", JsonConvert.SerializeObject(d)));
        }

        private void Register()
        {
            var d = CreateData(appid);
            d["who"] = who;
            StartCoroutine(Request("register", JsonConvert.SerializeObject(d)));
        }

        private void Loggedin()
        {
            var d = CreateData(appid);
            d["who"] = who;
            StartCoroutine(Request("loggedin", JsonConvert.SerializeObject(d)));
        }

        private void Payment()
        {
            var d = CreateData(appid);
            // The context is fetched as a separate fresh dictionary and swapped in, so the payment
            // fields below land inside "context" in the JSON.
            var context = baseContextData;
            d["who"] = who;
            d["context"] = context;
            context["currencyAmount"] = string.Empty;//* 支付货币币种数量
            context["currencytype"] = string.Empty;//* 支付货币代码，如：RMB，USD 等
            context["iapamount"] = string.Empty;//* 游戏内商品支付价格
            context["iapname"] = string.Empty;//* 游戏内商品名称
            context["paymenttype"] = string.Empty;//* 支付方式,比如“支付宝”
            context["transactionid"] = string.Empty;//* 订单交易号,即订单号
            context["virtualcoinamount"] = string.Empty;//* 游戏内使用的付费虚拟币数量
            StartCoroutine(Request("payment", JsonConvert.SerializeObject(d)));
        }

        private void Economy()
        {
            var d = CreateData(appid);
            var context = baseContextData;
            d["who"] = who;
            d["context"] = context;
            context["itemamount"] = string.Empty;//* 道具数量,购买或使用的虚拟道具数量
            context["itemname"] = string.Empty;//* 道具名称,购买或使用的虚拟道具名称
            context["itemtotalprice"] = string.Empty;//* 道具总价,购买虚拟道具实际花费的虚拟币数量
            StartCoroutine(Request("economy", JsonConvert.SerializeObject(d)));
        }

        private void Quest()
        {
            var d = CreateData(appid);
            var context = baseContextData;
            d["who"] = who;
            d["context"] = context;
            context["questid"] = string.Empty;//* 任务/关卡ID,可以是任务/关卡在游戏中的ID
            // queststatus is sent as an empty string here.
            context["queststatus"] = string.Empty;//* 任务状态,任务状态:0（开始）5（完成）2（失败）
            context["questtype"] = string.Empty;//* 任务/关卡类型,自定义任务类型
            StartCoroutine(Request("quest", JsonConvert.SerializeObject(d)));
        }

        /// <summary>
        /// Adds "what" with the event id beside "who"; the event carries no further context keys.
        /// </summary>
        private void Event(string id)
        {
            var d = CreateData(appid);
            d["who"] = who;
            d["what"] = id;
            StartCoroutine(Request("event", JsonConvert.SerializeObject(d)));
        }

        private void Heartbeat()
        {
            var d = CreateData(appid);
            d["who"] = who;
            StartCoroutine(Request("heartbeat", JsonConvert.SerializeObject(d)));
        }

        public override void OnInit()
        {
            // The base initialisation runs first. The four requests then start in this order
            // within one call, and their coroutines may finish in any order.
            base.OnInit();
            Install();
            Startup();
            Register();
            Loggedin();
        }

        void Start()
        {
            DoInit();
        }

        public override void Event(TJGsa.Param param)
        {
            // Only param.id is sent; the parameter dictionary is not part of the payload.
            Event(param.id);
        }
    }
}
