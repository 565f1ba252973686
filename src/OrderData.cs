/*
 * Stores one order together with its customer's name, phone and address. Every value is a string,
 * including time, total and payment, so any arithmetic or date handling must parse them first.
 */
using UnityEngine;

public struct OrderData
{
    public string OrderId;
    public string OrderNumber;
    public string OrderTime;
    public string OrderTotal;
    public string OrderPay;
    public string OrderState;
    public string OrderWay;
    public string OrderNote;
    public string OrderMinImage;
    public string OrderBigImage;
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;

    /// <summary>
    /// Takes its thirteen arguments in field order; ToString then yields the OrderId.
    /// </summary>
    public OrderData(string _id, string _number, string _time, string _total, string _pay, string _state, string _way, string _note, string _minimage, string _bigimage, string _cname, string _cphone, string _caddress)
    {
        OrderId = _id;
        OrderNumber = _number;
        OrderTime = _time;
        OrderTotal = _total;
        OrderPay = _pay;
        OrderState = _state;
        OrderWay = _way;
        OrderNote = _note;
        OrderMinImage = _minimage;
        OrderBigImage = _bigimage;
        CustomerName = _cname;
        CustomerPhone = _cphone;
        CustomerAddress = _caddress;
    }
    public override string ToString()
    {
        return OrderId;
    }
}
