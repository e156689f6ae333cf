#!/usr/bin/env python3
"""Stand-in for the third-party SOAP service that WebService.TestInterface calls.

Listens on the host and port of the endpoint "CommonEntranceWsHttpSoap12Endpoint" in the App.config
given as the first argument. It reads CallInterface's msgHeader and msgBody from the SOAP 1.2
request and answers the result XML that OperateXmlUtil.isSuccess reads: processResultCode AA with a
processResult telling what it read of the head and the body, when msgHeader is a head as
OperateXmlUtil.GetMsgHead builds it; AE with the reason when it is not.
"""
import sys
import urllib.parse
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SOAP12 = 'http://www.w3.org/2003/05/soap-envelope'
ADDRESSING = 'http://www.w3.org/2005/08/addressing'
HEAD_FIELDS = ['serverName', 'format', 'callOperator', 'certificate', 'sendTime', 'msgNo', 'sendCount']


def local(tag):
    return tag.rsplit('}', 1)[-1]


def find(element, name):
    return next((e for e in element.iter() if local(e.tag) == name), None)


def text(element, name):
    return next((e.text or '' for e in element.iter() if local(e.tag) == name), '')


def process(msg_header, msg_body):
    """The result XML for one call: (code, text)."""
    try:
        head = ET.fromstring(msg_header)
    except ET.ParseError as error:
        return 'AE', 'msgHeader is not XML: %s' % error
    missing = [name for name in HEAD_FIELDS if head.find(name) is None]
    if head.tag != 'Root' or missing:
        return 'AE', 'msgHeader is not a request head: root <%s>, missing %s' % (head.tag, ', '.join(missing) or 'nothing')
    if not head.findtext('serverName'):
        return 'AE', 'msgHeader names no serverName'
    read = ['%s=%s' % (name, head.findtext(name)) for name in ('serverName', 'certificate', 'msgNo')]
    try:
        body = ET.fromstring(msg_body)
        read += ['%s=%s' % (e.tag, e.text or '') for e in body.iter() if len(e) == 0]
    except ET.ParseError:
        read.append('body=%s' % msg_body)
    return 'AA', '; '.join(read)


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def log_message(self, format, *args):
        pass

    def do_POST(self):
        request = ET.fromstring(self.rfile.read(int(self.headers.get('Content-Length', 0))))
        call = find(request, 'Body')[0]
        code, result_text = process(text(call, 'msgHeader'), text(call, 'msgBody'))

        result = ET.Element('root')
        ET.SubElement(result, 'processResultCode').text = code
        ET.SubElement(result, 'processResult').text = result_text
        namespace = call.tag[1:].split('}')[0]
        envelope = ET.Element('{%s}Envelope' % SOAP12)
        soap_header = ET.SubElement(envelope, '{%s}Header' % SOAP12)
        ET.SubElement(soap_header, '{%s}Action' % ADDRESSING).text = 'urn:CallInterfaceResponse'
        message_id = find(request, 'MessageID')
        if message_id is not None:
            ET.SubElement(soap_header, '{%s}RelatesTo' % ADDRESSING).text = message_id.text
        response = ET.SubElement(ET.SubElement(envelope, '{%s}Body' % SOAP12), '{%s}CallInterfaceResponse' % namespace)
        ET.SubElement(response, '{%s}CallInterfaceResult' % namespace).text = ET.tostring(result, encoding='unicode')
        data = ET.tostring(envelope, encoding='utf-8')

        self.send_response(200)
        self.send_header('Content-Type', 'application/soap+xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


def main():
    config = ET.parse(sys.argv[1])
    endpoint = next(e for e in config.iter('endpoint') if e.get('name') == 'CommonEntranceWsHttpSoap12Endpoint')
    address = urllib.parse.urlparse(endpoint.get('address'))
    ThreadingHTTPServer((address.hostname, address.port), Handler).serve_forever()


if __name__ == '__main__':
    main()
